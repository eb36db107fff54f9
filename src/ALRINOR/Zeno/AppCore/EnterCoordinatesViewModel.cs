/*
 * A dialog view model that lets the user enter a location either as latitude and longitude in
 * degrees, minutes and seconds, or as projected grid X and Y, with one shared height field. It
 * keeps two points in step: a geographic point and, only when the given spatial reference is
 * projected, a grid point in that reference. Each change on the latitude, longitude or grid child
 * view model runs ReProject. ReProject uses StoreValues to copy the entered fields into the active
 * point, projects that point onto the other one, and loads the result back into the other side's
 * fields. LoadData fills the fields from an outside point. Closing through the menu bar reports OK
 * only if a field was edited after loading.
 */
using System;
using MvvmCross.Core.ViewModels;
using System.Windows.Input;
using MvvmCross.Platform.Core;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Utilities;
using Enums = System.Enum;

namespace ALRINOR.Zeno.AppCore
{
	/// <summary>
	/// Implements the dialog contract; the dialog's OK and Cancel buttons are the commands on
	/// AcceptCancelMenubarViewModel.
	/// </summary>
	public class EnterCoordinatesViewModel : MvxViewModel, IDialogViewModel, IDialogEvents
	{
		#region Members
		private bool m_bEditable;
		/// <summary>
		/// False while LoadData is filling the fields, so the change handlers do not count loaded
		/// values as user edits; it becomes true at the end of the constructor.
		/// </summary>
		private bool m_bDataLoaded;
		/// <summary>
		/// Set by the change handlers once data is loaded; InvokeOnClosed turns an OK into Cancel
		/// when this is still false.
		/// </summary>
		private bool m_bDataModified;
        private bool m_isGeographicModeEnabled;
		private OkCancelMenubarViewModel m_acceptCancelMenubarViewModel;
		private ISpatialReference m_reference;
		private ISpatialReference m_geographicSpatialReference;
		private ZenoVisibility m_gridVisibility;
		private IPoint m_gridPoint;
		private IPoint m_geographicPoint;
		private GeoCoordinateViewModel m_vmLatitude;
		private GeoCoordinateViewModel m_vmLongitude;
		private GridCoordinateViewModel m_vmGridCoordinate;
		private bool m_isGridAvailable;
		/// <summary>
		/// Re-entrancy guard: ReProject loads values into child view models, whose PropertyChanged
		/// calls ReProject again while it is still running.
		/// </summary>
		private bool m_reprojecting;
		/// <summary>
		/// Kept so ReProject can restore Apply after a failed projection has set it to null.
		/// </summary>
		private readonly MvxCommand m_applyCommand;
		private IScalarReference m_scalarReference;
		#endregion Members

		#region Logging
		private static readonly log4net.ILog log =
			log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		#endregion Logging

		public EnterCoordinatesViewModel(bool bEditable,
			ISpatialReference reference,
			IDatumTransformation transformation,
			IScalarReference scalarReference)
			: base()
		{
			m_bEditable = bEditable;

			// Must come before SpatialReference is set, because that setter replaces the
			// geographic reference when the given reference is not projected.
			GeographicSpatialReference = CoordUtil.GetGeographicCoordinateSystemForWGS84();

			DatumTransformation = transformation;
			// The SpatialReference setter decides IsGridAvailable, which the grid point creation
			// below depends on.
			SpatialReference = reference;

			m_applyCommand = new MvxCommand(() => InvokeOnClosed(DialogViewResult.OK));

			AcceptCancelMenubarViewModel = new OkCancelMenubarViewModel();
			AcceptCancelMenubarViewModel.Apply = m_applyCommand;
			AcceptCancelMenubarViewModel.Cancel = new MvxCommand(() => InvokeOnClosed(DialogViewResult.Cancel));

			GeographicPoint = new PointClass();
			((_IGeometry)GeographicPoint).SpatialReference = GeographicSpatialReference;
			GeographicPoint.Type = alrinorPointType.alrinorPointTypeGeographic | alrinorPointType.alrinorPointTypeOrthometricHeight;

			// Without a projected reference GridPoint stays null; Point, StoreValues and ReProject
			// all allow for that.
			if (IsGridAvailable)
			{
				GridPoint = new PointClass();
				((_IGeometry)GridPoint).SpatialReference = reference;
				GridPoint.Type = alrinorPointType.alrinorPointTypeProjected | alrinorPointType.alrinorPointTypeOrthometricHeight;
			}

			ScalarReference = scalarReference;

			Latitude = new GeoCoordinateViewModel(true);
			Longitude = new GeoCoordinateViewModel(false);
			GridCoordinateView = new GridCoordinateViewModel();

			// Any child property change, such as a single Degree or Minute, triggers a full
			// store-and-reproject pass.
			Latitude.PropertyChanged += (object sender, System.ComponentModel.PropertyChangedEventArgs args) =>
			{
				ReProject();
				if (m_bDataLoaded) m_bDataModified = true;
			};
			Longitude.PropertyChanged += (object sender, System.ComponentModel.PropertyChangedEventArgs args) =>
			{
				ReProject();
				if (m_bDataLoaded) m_bDataModified = true;
			};
			GridCoordinateView.PropertyChanged += (object sender, System.ComponentModel.PropertyChangedEventArgs args) =>
			{
				ReProject();
				if (m_bDataLoaded) m_bDataModified = true;
			};
			m_bDataLoaded = true;
		}

		#region Properties
		public bool IsEditable
		{
			get { return m_bEditable; }
		}

		public bool IsHeightReadOnly
		{
			get { return IsHeightAvailable && !IsEditable; }
		}

		public bool IsHeightEditable
		{
			get { return IsHeightAvailable && IsEditable; }
		}

		/// <summary>
		/// True when the active point carries either height flag or has a non-NaN Z; the
		/// constructor gives both points the orthometric flag, so this starts out true.
		/// </summary>
		public bool IsHeightAvailable
		{
			get { return (Point.Type & (alrinorPointType.alrinorPointTypeOrthometricHeight | alrinorPointType.alrinorPointTypeEllipsoidalHeight)) != 0 || !double.IsNaN(Point.Z); }
		}

		public bool IsGridAvailable
		{
			get { return m_isGridAvailable; }
			set
			{
				m_isGridAvailable = value;
				RaisePropertyChanged(() => IsGridAvailable);
			}
		}

        public bool IsGeographicModeEnabled
        {
            get { return m_isGeographicModeEnabled; }
            set
            {
                m_isGeographicModeEnabled = value;
                RaisePropertyChanged(() => IsGeographicModeEnabled);
            }
        }

        public IScalarReference ScalarReference
        {
            get { return m_scalarReference; }
            set
            {
                m_scalarReference = value;
                RaisePropertyChanged(() => ScalarReference);
            }
        }

        public ISpatialReference GeographicSpatialReference
		{
			get { return m_geographicSpatialReference; }
			set
			{
				m_geographicSpatialReference = value;
				RaisePropertyChanged(() => GeographicSpatialReference);
			}
		}

		/// <summary>
		/// A projected reference turns on grid mode and shows the grid fields. Any other reference,
		/// including null, hides them, enables geographic mode and becomes the geographic point's
		/// reference. The points themselves are not rebuilt here.
		/// </summary>
		public ISpatialReference SpatialReference
		{
			get { return m_reference; }
			set
			{
				m_reference = value;
				IsGridAvailable = m_reference != null && m_reference.TryCast<IProjectedCoordinateSystem>();
                IsGeographicModeEnabled = !IsGridAvailable;
                GridVisibility = IsGridAvailable ? ZenoVisibility.Visible : ZenoVisibility.Gone;
                if (!IsGridAvailable)
                {
                    GeographicSpatialReference = m_reference;
                }
				RaisePropertyChanged(() => SpatialReference);
			}
		}

		public IDatumTransformation DatumTransformation { get; private set; }

		public GeoCoordinateViewModel Latitude
		{
			get { return m_vmLatitude; }
			set
			{
				m_vmLatitude = value;
				RaisePropertyChanged(() => Latitude);
			}
		}

		public GeoCoordinateViewModel Longitude
		{
			get { return m_vmLongitude; }
			set
			{
				m_vmLongitude = value;
				RaisePropertyChanged(() => Longitude);
			}
		}

		public GridCoordinateViewModel GridCoordinateView
		{
			get { return m_vmGridCoordinate; }
			set
			{
				m_vmGridCoordinate = value;
				RaisePropertyChanged(() => GridCoordinateView);
			}
		}

		public ZenoVisibility GridVisibility
		{
			get { return m_gridVisibility; }
			set
			{
				m_gridVisibility = value;
				RaisePropertyChanged(() => GridVisibility);
			}
		}

		public OkCancelMenubarViewModel AcceptCancelMenubarViewModel
		{
			get { return m_acceptCancelMenubarViewModel; }
			set
			{
				m_acceptCancelMenubarViewModel = value;
				RaisePropertyChanged(() => AcceptCancelMenubarViewModel);
			}
		}

		/// <summary>
		/// Returns GridPoint when its reference equals SpatialReference, or when there is no
		/// geographic point; otherwise it returns GeographicPoint. With no grid, the
		/// null-conditional chain yields null, which is not true, so the geographic point is
		/// returned.
		/// </summary>
		public IPoint Point
		{
			get
			{
				if (GeographicPoint == null ||
					GridPoint?.SpatialReference?.Equals(SpatialReference) == true)
				{
					return GridPoint;
				}
				return GeographicPoint;
			}
		}

		public IPoint GridPoint
		{
			get { return m_gridPoint; }
			set
			{
				m_gridPoint = value;
				RaisePropertyChanged(() => GridPoint);
			}
		}

		public IPoint GeographicPoint
		{
			get { return m_geographicPoint; }
			set
			{
				m_geographicPoint = value;
				RaisePropertyChanged(() => GeographicPoint);
			}
		}
		#endregion Properties


		#region Conversions
		/// <summary>
		/// In grid mode the grid fields go into GridPoint. Otherwise the longitude and latitude
		/// come from the DMS view models, and the height always comes from GridCoordinateView.Z.
		/// When a grid exists, that height is scaled by the grid Z unit's conversion factor; for
		/// example, Z 100 with factor 0.5 stores 50.
		/// </summary>
		void StoreValues()
		{
			double z = double.NaN;
			if (IsGridAvailable && !IsGeographicModeEnabled)
			{
				GridPoint.X = GridCoordinateView.X;
				GridPoint.Y = GridCoordinateView.Y;
				z = GridPoint.Z = GridCoordinateView.Z;
			}
			else
			{
				GeographicPoint.X = Longitude.Coordinate;
				GeographicPoint.Y = Latitude.Coordinate;
				z = GridCoordinateView.Z;
				GeographicPoint.Z = IsGridAvailable ? z * SpatialReference.ZUnit.ConversionFactor : z;
			}
			// A NaN height strips the height flags from both points, leaving only the projected or
			// geographic type.
			if (double.IsNaN(z))
			{
				if (GridPoint != null)
				{
					GridPoint.Type = alrinorPointType.alrinorPointTypeProjected;
				}
				if (GeographicPoint != null)
				{
					GeographicPoint.Type = alrinorPointType.alrinorPointTypeGeographic;
				}
			}
			else
			{
				// Chooses ellipsoidal height when the active point's datum has no geoid, and
				// orthometric height otherwise.
				var heightType = Point.SpatialReference.Datum.Geoid == null
					? alrinorPointType.alrinorPointTypeEllipsoidalHeight
					: alrinorPointType.alrinorPointTypeOrthometricHeight;
				if (GridPoint != null) GridPoint.Type = alrinorPointType.alrinorPointTypeProjected | heightType;
				if (GeographicPoint != null) GeographicPoint.Type = alrinorPointType.alrinorPointTypeGeographic | heightType;
			}
		}

		/// <summary>
		/// Fills the fields from a point given in any reference. Each field assignment fires the
		/// change handlers, so the other side is reprojected as values arrive; exceptions are
		/// logged and swallowed.
		/// </summary>
		public void LoadData(IPoint point)
		{
			try
			{
				m_bDataLoaded = false;
				// Compares references by identity; a differing point is cloned before projecting,
				// so the caller's point is not altered.
				if (point.SpatialReference != SpatialReference)
				{
					point = (IPoint)((IClone)point).Clone();
					((_IGeometry)point).Project(SpatialReference, DatumTransformation);
				}

				// Only the side that matches the point's coordinate system is loaded directly; the
				// other point just receives the point's height flags.
				if (point.SpatialReference != null && point.SpatialReference.TryCast<IGeographicCoordinateSystem>())
				{
					m_geographicPoint.Type = point.Type;
					if (m_gridPoint != null) m_gridPoint.Type = alrinorPointType.alrinorPointTypeProjected | (point.Type & (alrinorPointType.alrinorPointTypeOrthometricHeight | alrinorPointType.alrinorPointTypeEllipsoidalHeight));
					Longitude.LoadData(point.X);
					Latitude.LoadData(point.Y);
				}
				else if (point.SpatialReference != null && point.SpatialReference.TryCast<IProjectedCoordinateSystem>())
				{
					if (m_gridPoint != null) m_gridPoint.Type = point.Type;
					if (m_geographicPoint != null) m_geographicPoint.Type = alrinorPointType.alrinorPointTypeGeographic | (point.Type & (alrinorPointType.alrinorPointTypeOrthometricHeight | alrinorPointType.alrinorPointTypeEllipsoidalHeight));
					GridCoordinateView.X = point.X;
					GridCoordinateView.Y = point.Y;
				}
				// The height is loaded in both cases and feeds whichever point StoreValues fills
				// next.
				GridCoordinateView.Z = point.Z;
				m_bDataLoaded = true;
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		/// <summary>
		/// Each pass first stores the fields, then projects whichever side the user is editing onto
		/// the other. Nothing is projected when there is no grid.
		/// </summary>
		void ReProject()
		{
			if (!m_reprojecting)
			{
				try
				{
					m_reprojecting = true;
                    StoreValues();
					if (IsGridAvailable)
					{
						if (!IsGeographicModeEnabled)
						{
							// Skips projection until both X and Y have been entered, because the
							// grid fields start as NaN.
							if (!double.IsNaN(GridPoint.X) && !double.IsNaN(GridPoint.Y))
							{
								GridPoint.Project(GeographicPoint.Type, GeographicPoint.SpatialReference, DatumTransformation, GeographicPoint);
								Longitude.LoadData(GeographicPoint.X);
								Latitude.LoadData(GeographicPoint.Y);
								// Uses the same Z unit scaling as StoreValues, so the geographic
								// height matches the entered grid height.
								GeographicPoint.Z = GridCoordinateView.Z * SpatialReference.ZUnit.ConversionFactor;
							}
						}
						else if(GridPoint != null && !double.IsNaN(GeographicPoint.X) && !double.IsNaN(GeographicPoint.Y))
						{
							GeographicPoint.Project(GridPoint.Type, GridPoint.SpatialReference, DatumTransformation, GridPoint);
							GridPoint.Z = GridCoordinateView.Z;
						    // Loading X, Y and Z fires three change notifications; the
						    // m_reprojecting guard makes them no-ops here.
						    GridCoordinateView.LoadData(GridPoint);
                        }
					}
					// A successful pass re-enables OK; a failed one clears Apply, so OK is
					// unavailable until the input projects again.
					AcceptCancelMenubarViewModel.Apply = m_applyCommand;
				}
				catch (Exception ex)
				{
					log.Debug(ex.Message, ex);
					AcceptCancelMenubarViewModel.Apply = null;
				}
				finally
				{
					m_reprojecting = false;
				}
			}
		}
		#endregion Conversions

		#region IDialogViewModel implementation

		public event DialogEvents.OnClosedEventHandler OnClosed;

		public string Title
		{
			get; set;
		}

		public string Message
		{
			get; set;
		}

		public ICommand Apply
		{
			get;
			private set;
		}

		public ICommand Cancel
		{
			get;
			private set;
		}
		#endregion IDialogViewModel implementation

		/// <summary>
		/// Stores the latest field values before notifying, so listeners read up-to-date points;
		/// errors from listeners are logged and swallowed.
		/// </summary>
		protected virtual void InvokeOnClosed(DialogViewResult result)
		{
			try
			{
				StoreValues();
				if(OnClosed != null)
                {
                    OnClosed(m_bDataModified? result : DialogViewResult.Cancel); // if data was not changed, return Cancel result on return
                }
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		#region Type stuff
		/// <summary>
		/// One angle shown as degrees, minutes and seconds plus a hemisphere letter; the first
		/// hemisphere in the pair (N or E) is the positive one.
		/// </summary>
		public class GeoCoordinateViewModel : MvxViewModel
		{
			public GeoCoordinateViewModel(bool isNorthSouth)
			{
				if (isNorthSouth)
				{
					m_possibleHemispheres = new string[] { "N", "S" };
				}
				else
				{
					m_possibleHemispheres = new string[] { "E", "W" };
				}
			}

			private string m_hemisphere;
			private double m_second;
			private double m_degree;
			private double m_minute;
			private readonly string[] m_possibleHemispheres;

			public double Minute
			{
				get { return m_minute; }
				set
				{
					m_minute = value;
					RaisePropertyChanged(() => Minute);
				}
			}

			public double Degree
			{
				get { return m_degree; }
				set
				{
					m_degree = value;
					RaisePropertyChanged(() => Degree);
				}
			}

			public double Second
			{
				get { return m_second; }
				set
				{
					m_second = value;
					RaisePropertyChanged(() => Second);
				}
			}

			public string Hemisphere
			{
				get { return m_hemisphere; }
				set
				{
					m_hemisphere = value;
					RaisePropertyChanged(() => Hemisphere);
				}
			}

			/// <summary>
			/// The hemisphere match ignores case; any other value, including null, makes the result
			/// negative. For example, 12° 30' 36" S gives (12 + 0.5 + 0.01) × -1 = -12.51.
			/// </summary>
			public double Coordinate
			{
				get
				{
					return (Degree + (Minute / 60.0) + (Second / 3600.0)) *
						(m_possibleHemispheres[0].Equals(Hemisphere, System.StringComparison.InvariantCultureIgnoreCase) ? 1 : -1);
				}
			}

			public enum HemisphereType
			{
				Longitude,
				Latitude,
			}

			/// <summary>
			/// For -12.51: the hemisphere is S, Degree is 12, Minute is (int)(0.51 × 60) = 30, and
			/// Second is (12.51 - 12 - 0.5) × 3600 = 36. Zero takes the second hemisphere but still
			/// yields 0. Each of the four setters notifies, so the parent reprojects four times.
			/// </summary>
			public void LoadData(double value)
			{
				Hemisphere = value > 0 ? m_possibleHemispheres[0] : m_possibleHemispheres[1];
				value = Math.Abs(value);
				Degree = (int)value;
				Minute = (int)((value - Degree) * 60);
				Second = (value - Degree - (Minute / 60)) * 3600;
			}
		}

		/// <summary>
		/// The fields start as NaN to mean "not entered"; ReProject skips projection and
		/// StoreValues drops the height flags while they are NaN.
		/// </summary>
		public class GridCoordinateViewModel : MvxViewModel
		{
			public double X
			{
				get { return m_x; }
				set
				{
					m_x = value;
					RaisePropertyChanged(() => X);
				}
			}
			public double Y
			{
				get { return m_y; }
				set
				{
					m_y = value;
					RaisePropertyChanged(() => Y);
				}
			}
			public double Z
			{
				get { return m_z; }
				set
				{
					m_z = value;
					RaisePropertyChanged(() => Z);
				}
			}
			double m_x = double.NaN, m_y = double.NaN, m_z = double.NaN;

			public void LoadData(IPoint point)
			{
				X = point.X;
				Y = point.Y;
				Z = point.Z;
			}
		}
		#endregion Type stuff
	}
}
