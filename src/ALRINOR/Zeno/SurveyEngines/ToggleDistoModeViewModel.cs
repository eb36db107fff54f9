using System;
using System.Collections.Generic;
using ALRINOR.Zeno.Disto;
using ALRINOR.Zeno.Disto.Devices;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.SurveyComputations;
using ALRINOR.SystemUtilities;
using log4net;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.SurveyEngines
{
	/// <summary>
	/// State of the Disto measuring mode that the map tool shows: the reference station (its
	/// position, whether it is placed correctly and orientated), the compass azimuth, and the last
	/// target point measured. It drives the ToggleDistoModeController: Wi-Fi, the search for the
	/// Disto, and the measurements the Disto engine reports.
	/// </summary>
	internal class ToggleDistoModeViewModel : MvxNotifyPropertyChanged
	{
		private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		private readonly ToggleDistoModeController m_controller;
		private readonly ToggleDistoModeController.ReferenceStation m_referenceStation;
		private readonly ISurveyEngineDisto m_distoEngine;
		private const uint c_unIconColor = 0xFF000000;
		private const uint c_unGreen = 0xFF00A000;
		private const uint c_unRed = 0xFFE00000;
		private const uint c_unOrange = 0xFFFF8000;
		private const uint c_unTransparent = 0xFFFFFF;

		private bool m_bIsActive;
		private SensorAccuracy m_eLastAccuracy = SensorAccuracy.Unknown;

		/// <summary>
		/// Works with the app's Disto engine; the station's images are the reference station icon
		/// and its green and red variants.
		/// </summary>
		public ToggleDistoModeViewModel()
		{
			int nIcon = ALRINOR.Zeno.ZenoMobile.Resource.Drawable.RefStation;
			m_distoEngine = SurveyEngineDisto.GetInstance();
			m_referenceStation = new ToggleDistoModeController.ReferenceStation()
			{
				m_strReferenceStationImage = SysUtil.GetImageFile(nIcon, @"Icons/RefStation.png"),
				m_strGreenRefereneStationImage = SysUtil.GetImageFile(nIcon, @"Icons/RefStationGreen.png", c_unIconColor, c_unGreen, c_unTransparent),
				m_strRedReferenceStationImage = SysUtil.GetImageFile(nIcon, @"Icons/RefStationRed.png", c_unIconColor, c_unRed, c_unTransparent),
				m_strRedGnssReferenceStationImage = SysUtil.GetImageFile(nIcon, @"Icons/RefStationRedGnss.png", c_unIconColor, c_unOrange, c_unTransparent)
			};
			m_controller = new ToggleDistoModeController(m_distoEngine, m_referenceStation);
			m_controller.OnSearchCompleted += Controller_OnSearchCompleted;
		}

		/// <summary>
		/// Works with the given Disto engine and reference station images.
		/// </summary>
		public ToggleDistoModeViewModel(ISurveyEngineDisto distoEngine, ToggleDistoModeController.ReferenceStation referenceStation)
		{
			m_distoEngine = distoEngine;
			m_referenceStation = referenceStation;
			m_controller = new ToggleDistoModeController(m_distoEngine, m_referenceStation);
			m_controller.OnSearchCompleted += Controller_OnSearchCompleted;
		}

		public bool IsActive
		{
			get { return m_bIsActive; }
			private set
			{
				m_bIsActive = value;
				RaisePropertyChanged("IsActive");
			}
		}

		public bool IsReferenceStationOrientated
		{
			get { return m_controller.IsReferenceStationOrientated; }
			set
			{
				m_controller.IsReferenceStationOrientated = value;
				RaisePropertyChanged("IsReferenceStationOrientated");
				RaisePropertyChanged("ReferenceStationImage");
			}
		}

		public bool IsValidReferenceStationPosition
		{
			get { return m_referenceStation.m_isValid; }
			set
			{
				m_referenceStation.m_isValid = value;
				RaisePropertyChanged("IsValidReferenceStationPosition");
				RaisePropertyChanged("ReferenceStationImage");
			}
		}

		/// <summary>
		/// Green when orientated; red while the station is not placed correctly (the GNSS red one
		/// when it stands on a GNSS fix); the plain image otherwise. Null while the mode is off.
		/// </summary>
		public string ReferenceStationImage
		{
			get
			{
				if (!m_bIsActive)
					return null;
				if (m_referenceStation.m_bIsOrientated)
					return m_referenceStation.m_strGreenRefereneStationImage;
				if (!m_referenceStation.m_isValid)
					return m_referenceStation.m_gnssPosition != null ? m_referenceStation.m_strRedGnssReferenceStationImage : m_referenceStation.m_strRedReferenceStationImage;
				return m_referenceStation.m_strReferenceStationImage;
			}
		}

		public IPoint ReferenceStationPosition
		{
			get { return m_referenceStation.m_position; }
			set
			{
				m_referenceStation.m_position = value;
				RaisePropertyChanged("ReferenceStationPosition");
			}
		}

		/// <summary>
		/// The GNSS fix the station stands on; null when it was placed by hand.
		/// </summary>
		public IGNSSPosition GNSSPosition
		{
			get { return m_referenceStation.m_gnssPosition; }
			set
			{
				m_referenceStation.m_gnssPosition = value;
				RaisePropertyChanged("ReferenceStationImage");
			}
		}

		/// <summary>
		/// The compass azimuth in radians.
		/// </summary>
		public float LastAzimuth
		{
			get { return m_controller.LastAzimuth; }
			private set
			{
				m_controller.LastAzimuth = value;
				m_referenceStation.m_gnssAzimuth = value;
				RaisePropertyChanged("LastAzimuth");
			}
		}

		public SensorAccuracy LastAccuracy
		{
			get { return m_eLastAccuracy; }
			set
			{
				m_eLastAccuracy = value;
				RaisePropertyChanged("LastAccuracy");
			}
		}

		public IPoint LastTargetMeasurement
		{
			get { return m_controller.LastTargetMeasurement; }
		}

		public IPoint SelectedOrientationPoint
		{
			get { return m_controller.SelectedOrientationPoint; }
			set { m_controller.SelectedOrientationPoint = value; }
		}

		/// <summary>
		/// Turns the mode on: Wi-Fi for the Disto, the engine's measurements, and the search; then
		/// a new setup (unless the orientated one goes on), whose station and orientation line the
		/// map tool shows. The tool calls it again when IsActive changes: only the first call acts.
		/// </summary>
		public void Enable()
		{
			if (m_bIsActive)
				return;
			m_controller.EnableWirelessConnection();
			((ISurveyEngineDistoEvents)m_distoEngine).OnPointMeasured += DistoEngine_OnPointMeasured;
			m_controller.SearchForDisto();
			IsActive = true;
			if (!m_controller.UseExistingSetup())
				IsReferenceStationOrientated = false;
			RaisePropertyChanged("ReferenceStationImage");
		}

		public void Disable()
		{
			if (!m_bIsActive)
				return;
			((ISurveyEngineDistoEvents)m_distoEngine).OnPointMeasured -= DistoEngine_OnPointMeasured;
			m_controller.Disable();
			IsActive = false;
			RaisePropertyChanged("ReferenceStationImage");
		}

		/// <summary>
		/// A compass reading (degrees) turns the orientation line while the station is not yet
		/// orientated.
		/// </summary>
		public void AddSensorMeasurment(float fValue, SensorAccuracy eAccuracy)
		{
			LastAccuracy = eAccuracy;
			if (!IsReferenceStationOrientated)
				LastAzimuth = (float)(fValue * Math.PI / 180.0);
		}

		/// <summary>
		/// An unreliable compass is reported so the user calibrates it.
		/// </summary>
		public void CheckCompassAccuracy()
		{
			if (m_eLastAccuracy == SensorAccuracy.Unreliable || m_eLastAccuracy == SensorAccuracy.AccuracyLow)
				NotificationManager.GetInstance().ShowShort(Strings.CompassCalibrationRequired);
		}

		/// <summary>
		/// The station was moved by hand: the setup starts again from the new place.
		/// </summary>
		public void OnReferenceStationTrackingStopped()
		{
			IsValidReferenceStationPosition = true;
			if (IsReferenceStationOrientated)
				IsReferenceStationOrientated = false;
			RaisePropertyChanged("ReferenceStationPosition");
		}

		private void Controller_OnSearchCompleted(List<IDistoDevice> devices)
		{
			if (devices.Count > 0 && m_bIsActive)
				m_controller.ConnectDevice(devices[0]);
		}

		private void DistoEngine_OnPointMeasured(ITPSMeasurement tpsMeas, byte[] bmpImage)
		{
			try
			{
				switch (m_controller.HandleMeasurement(tpsMeas, bmpImage))
				{
					case ToggleDistoModeController.MeasurmentInfo.AddedOrientation:
						RaisePropertyChanged("IsReferenceStationOrientated");
						RaisePropertyChanged("ReferenceStationImage");
						break;
					case ToggleDistoModeController.MeasurmentInfo.AddedMeasurement:
						RaisePropertyChanged("LastTargetMeasurement");
						break;
					case ToggleDistoModeController.MeasurmentInfo.NoOrientationTarget:
						NotificationManager.GetInstance().ShowShort(Strings.DistoNoOrientationTarget);
						break;
					case ToggleDistoModeController.MeasurmentInfo.ReferenceStationNotPositionedCorrectly:
						NotificationManager.GetInstance().ShowShort(Strings.DistoReferenceStationNotPositioned);
						break;
					case ToggleDistoModeController.MeasurmentInfo.ErrorNoAnglesMeasured:
						NotificationManager.GetInstance().ShowShort(Strings.DistoNoAnglesMeasured);
						break;
					case ToggleDistoModeController.MeasurmentInfo.Error:
						NotificationManager.GetInstance().ShowShort(Strings.MsgFailedToMeasurePoint);
						break;
				}
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}
	}
}
