/*
 * Resolves a measurement system from a Guid string passed in the navigation bundle. It can open a
 * dialog for a single reading definition, passing along that definition's name and alias.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using log4net;
using MvvmCross.Core.ViewModels;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.SurveyComputations;
using ALRINOR.Zeno.SurveyDevices;

namespace ALRINOR.Zeno.Measuring
{
	public class MeasurementDeviceSettingsViewModel : MvxViewModel
	{
		/// <summary>
		/// Key names of parameters when calling ShowViewModel with a bundle
		/// </summary>
		public static class BundleParameters
		{
			/// <summary>
			/// Key under which callers put the system's Guid as a string.
			/// </summary>
			public const string MeasurementSystem = "MeasurementSystem";
		}

		private IMeasurementSystem m_CurrentSystem;
		private MeasurementValueDefinitionViewModel m_Detail;
		private IReadingDefinition m_CurrentReading;

		protected override void InitFromBundle(IMvxBundle parameters)
		{
			try
			{
				// Guid.Parse throws on a missing or malformed value, and SingleOrDefault gives
				// null when no system has that id; a thrown exception is logged and leaves
				// m_CurrentSystem unset.
				var id = Guid.Parse(parameters.Data[BundleParameters.MeasurementSystem]);
				m_CurrentSystem = MeasurementSystems.Instance.SupportedSystems.SingleOrDefault<IMeasurementSystem>(s => s.Id == id);

				this.RaisePropertyChanged(() => Items);
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		public IList<SelectableListViewItem> Items { get; set; }

		public void DetailDone(DialogViewResult result)
		{
		}

		internal void ShowDetail(IReadingDefinition definition)
		{
			m_CurrentReading = definition;
			// The dialog receives the definition's Name under "Name" and its AliasName under
			// "SystemName"; DetailDone receives the result.
			m_Detail = MvxExtensions.ShowDialogViewModel<MeasurementValueDefinitionViewModel>(DetailDone, new MvxBundle(new Dictionary<string, string>
			{
				{ "Name", definition.Name },
				{ "SystemName", definition.AliasName }
			}));
		}

		private static ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
	}
}
