/*
 * Dialog state for entering two position offsets, one along and one to the right, shown in the
 * current length unit. The OK and Cancel commands only raise OnClosed with the matching result.
 * The entered values stay in OffsetAlong and OffsetRight for whoever handles that event.
 */
using System;
using System.Reflection;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using log4net;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.Measuring
{
	public class MeasurementDevicePositionOffsetsDialogViewModel : MvxViewModel, IDialogEvents
	{
		private static readonly ILog log = LogManager.GetLogger (MethodBase.GetCurrentMethod ().DeclaringType);
		private string m_strTitle;
		private string m_strUnit;
		private double m_dOffsetAlong;
		private double m_dOffsetRight;

		public MeasurementDevicePositionOffsetsDialogViewModel ()
		{
			this.AcceptCancelMenubarViewModel = new OkCancelMenubarViewModel ();

			// Neither command checks or resets the offsets; closing is reported only through
			// OnClosed.
			this.AcceptCancelMenubarViewModel.Apply = new MvxCommand (() => this.InvokeOnClosed (DialogViewResult.OK));
			this.AcceptCancelMenubarViewModel.Cancel = new MvxCommand (() => this.InvokeOnClosed (DialogViewResult.Cancel));

			// The unit abbreviation is read once here, so a unit change made while the dialog is
			// open does not show.
			var us = ZenoApp.GetInstance ().SystemSettings;
			m_strUnit = (us.Get (UnitSettings.Name) as UnitSettings).UnitOfLength.Abbreviation;
		}

		public OkCancelMenubarViewModel AcceptCancelMenubarViewModel { get; set; }

		public string Title {
			get { return m_strTitle; }

			set
			{
				m_strTitle = value;
				RaisePropertyChanged (() => Title);
			}
		}

		/// <summary>
		/// Read-only and always 3.
		/// </summary>
		public int NumberOfDecimals { get; } = 3;

		public double OffsetAlong {
			get { return m_dOffsetAlong; }

			set
			{
				m_dOffsetAlong = value;
				RaisePropertyChanged (() => OffsetAlong);
			}
		}

		public double OffsetRight {
			get { return m_dOffsetRight; }

			set
			{
				m_dOffsetRight = value;
				RaisePropertyChanged (() => OffsetRight);
			}
		}

		public string MetricUnit {
			get { return m_strUnit; }
		}

		public event DialogEvents.OnClosedEventHandler OnClosed;

		/// <summary>
		/// Exceptions thrown by handlers are logged, not passed on, so the closing command itself
		/// never throws.
		/// </summary>
		protected virtual void InvokeOnClosed (DialogViewResult result)
		{
			try {
				if (OnClosed != null)
					OnClosed (result);
			} catch (Exception ex) {
				log.Error (ex);
			}
		}
}
}
