/*
 * Edits the time and distance intervals for position streaming and writes them back to the shared
 * position settings when the dialog is accepted. The constructor takes the settings from the
 * ZenoApp instance. It reads the length-unit abbreviation once for MetricUnit and seeds both
 * intervals from the streaming values currently held in memory. OK and Cancel both go through
 * InvokeOnClosed, which updates the settings, may switch streaming off, and then raises OnClosed.
 */
using System;
using System.Reflection;
using ALRINOR.Zeno.Framework;
using log4net;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.AppCore
{
	public class StreamingDialogViewModel : MvxViewModel, IDialogEvents
	{
		private static readonly ILog log = LogManager.GetLogger (MethodInfo.GetCurrentMethod ().DeclaringType);
		private string m_title;
		private double m_dTimeInterval;
		private double m_dDistanceInterval;
		private readonly ISystemSettings m_settings;
		private readonly string m_metricUnit;

		public StreamingDialogViewModel ()
		{
			m_settings = ZenoApp.GetInstance ().SystemSettings;

			AcceptCancelMenubarViewModel = new OkCancelMenubarViewModel ();
			AcceptCancelMenubarViewModel.Apply = new MvxCommand (() => {
				InvokeOnClosed (DialogViewResult.OK);
			});
			AcceptCancelMenubarViewModel.Cancel = new MvxCommand (() => {
				InvokeOnClosed (DialogViewResult.Cancel);
			});

			UnitSettings unitSettings = m_settings.Get (UnitSettings.Name) as UnitSettings;
			m_metricUnit = unitSettings.UnitOfLength.Abbreviation;

			// in case of stacked dialogs, the streaming view shows the current values, 
			// which where not stored yet, but should be displayed in the dialog
			PositionSettings positionSettings = m_settings.Get (PositionSettings.Name) as PositionSettings;
			TimeInterval = positionSettings.Streaming.TimeInterval;
			DistanceInterval = positionSettings.Streaming.DistanceInterval;
		}

		public OkCancelMenubarViewModel AcceptCancelMenubarViewModel { get; set;}

		public string Title {
			get {
				return m_title;
			}
			set {
				m_title = value;
				RaisePropertyChanged (() => Title);
			}
		}

		public double TimeInterval {
			get {
				return m_dTimeInterval;
			}
			set {
				m_dTimeInterval = value;
				RaisePropertyChanged (() => TimeInterval);
			}
		}

		public double DistanceInterval {
			get {
				return m_dDistanceInterval;
			}
			set {
				m_dDistanceInterval = value;
				RaisePropertyChanged (() => DistanceInterval);
			}
		}

		public string MetricUnit {
			get {
				return m_metricUnit;
			}
		}

		public event DialogEvents.OnClosedEventHandler OnClosed;

		/// <summary>
		/// The position settings are fetched again at close time. Any exception, including one from
		/// an OnClosed handler, is logged and swallowed, so a failure during the update means
		/// subscribers get no close event.
		/// </summary>
		protected virtual void InvokeOnClosed (DialogViewResult result)
		{
			try {
				PositionSettings positionSettings = m_settings.Get (PositionSettings.Name) as PositionSettings;
				// On Cancel the stored intervals stay as they were, but the NaN check below still
				// runs on them.
				if (result == DialogViewResult.OK) {
					positionSettings.Streaming.TimeInterval = TimeInterval;
					positionSettings.Streaming.DistanceInterval = DistanceInterval;
				}
				// If client decides not to use any listener do not start the streaming
				if (positionSettings.Streaming.TimeInterval.Equals (Double.NaN)) {
					if (positionSettings.Streaming.DistanceInterval.Equals (Double.NaN)) {
						positionSettings.Streaming.IsActive = false;
					}
				}

				DialogEvents.OnClosedEventHandler closed = OnClosed;
				if (closed != null) {
					closed (result);
				}
			} catch (Exception e) {
				StreamingDialogViewModel.log.Error (e);
			}
		}
	}
}
