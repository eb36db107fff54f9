/*
 * A text-entry dialog view model: Text, HintText and Title are bound by the view. An OK/Cancel
 * menu bar reports the outcome through OnClosed, and subscriber exceptions are logged instead of
 * reaching the command.
 */
using System;
using MvvmCross.Core.ViewModels;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.AppCore
{
	public class EnterTextViewModel : MvxViewModel, IDialogEvents
	{
		public class BundleParemters
		{
			public const string FeatureLayerName = "FeatureLayerName";
		}

		public EnterTextViewModel()
		{
			OkCancelMenubarViewModel = new OkCancelMenubarViewModel();
			// OK closes this view model before raising OnClosed with OK. Cancel only raises
			// OnClosed, so closing is left to the subscriber.
			OkCancelMenubarViewModel.Apply = new MvxCommand(() => { Close(this); InvokeOnClosed(DialogViewResult.OK); });
			OkCancelMenubarViewModel.Cancel = new MvxCommand(() => InvokeOnClosed(DialogViewResult.Cancel));
		}

		#region Logging
		private static readonly log4net.ILog log =
			log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		#endregion Logging

		private void InvokeOnClosed(DialogViewResult dlgResult)
		{
			try
			{
				if (OnClosed != null) OnClosed(dlgResult);
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}

		/// <summary>
		/// Only defers to the base class; no bundle keys are read here.
		/// </summary>
		protected override void InitFromBundle(IMvxBundle parameters)
		{
			base.InitFromBundle(parameters);
		}

		string m_text;
		public string HintText
		{
			get { return m_hintText; }
			set
			{
				m_hintText = value;
				RaisePropertyChanged(() => HintText);
			}
		}

		public string Text
		{
			get { return m_text; }
			set
			{
				m_text = value;
				RaisePropertyChanged(() => Text);
			}
		}
		
		public string Title { get; set; }
		string m_hintText;
		private OkCancelMenubarViewModel m_okCancelMenubarViewModel;

		public OkCancelMenubarViewModel OkCancelMenubarViewModel
		{
			get { return m_okCancelMenubarViewModel; }
			set
			{
				m_okCancelMenubarViewModel = value;
				RaisePropertyChanged(() => OkCancelMenubarViewModel);
			}
		}

		#region IDialogEvents implementation
		public event DialogEvents.OnClosedEventHandler OnClosed;
		#endregion IDialogEvents implementation
	}
}
