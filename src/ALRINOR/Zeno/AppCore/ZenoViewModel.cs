using System;
using System.Collections.Generic;
using System.Reflection;
using ALRINOR.Zeno.Framework;
using log4net;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.AppCore
{
	/// <summary>
	/// Base ViewModel of all ViewModels that can contain a info page
	/// </summary>
	public class ZenoViewModel : MvxViewModel
	{
		static readonly ILog log = LogManager.GetLogger (MethodInfo.GetCurrentMethod ().DeclaringType);

		public ZenoViewModel ()
		{
			// Opens InfoUrl in a web dialog with a null parent. An empty or null InfoUrl is passed
			// through as is, and errors are only logged.
			InfoItemClickCommand = new MvxCommand (() => {
				try {
					WebViewDialogViewModel viewModel = new WebViewDialogViewModel ();
					viewModel.Init (null);
					viewModel.Url = InfoUrl;
					MvxExtensions.ShowDialogViewModel ((IMvxViewModel)null, viewModel);
				} catch (Exception ex) {
					log.Error (ex);
				}
			});
		}

		/// <summary>
		/// Shared by all instances and keyed by the exact view model type. Entries registered for a
		/// base type are not applied to subclasses, because lookup uses GetType().
		/// </summary>
		private static readonly Dictionary<Type, Dictionary<string, string>> m_defaultParameters =
			new Dictionary<Type, Dictionary<string, string>> ();

		/// <summary>
		/// Key names of parameters when calling ShowViewModel with a bundle
		/// </summary>
		public static class BundleParameters
		{
			public const string DEFAULT_PARAMETER = "DEFAULT_PARAMETER";
			public const string INFO_PAGE = "INFO_PAGE";
		}

		/// <summary>
		/// Register default parameter for a ViewModel.
		/// This parameter is set automatically by ShowViewModel.
		/// </summary>
		/// <typeparam name="T">ViewModel type.</typeparam>
		/// <param name="key">parameter key e.g. "DEFAULT_PARAMETER".</param>
		/// <param name="parameter">the parameter e.g. DETAIL_VIEW or LIST_EDIT_VIEW</param>
		public static void RegisterDefaultParameter<T> (string key, string parameter) where T:ZenoViewModel
		{
			// Registering an existing key again replaces its value, so the last registration wins.
			Type type = typeof(T);
			if (m_defaultParameters.ContainsKey (type)) {
				if (m_defaultParameters [type].ContainsKey (key)) {
					m_defaultParameters [type] [key] = parameter;
				} else {
					m_defaultParameters [type].Add (key, parameter);
				}
			} else {
				m_defaultParameters.Add (type, new Dictionary<string, string> () { { key, parameter } });
			}

		}

		/// <summary>Init parameter from a bundle. This should only be used in Android</summary>
		protected override void InitFromBundle (IMvxBundle parameters)
		{
			try {
				base.InitFromBundle (parameters);
				Type type = this.GetType ();
				if (m_defaultParameters.ContainsKey (type)) {
					// add registered default parameters if they are not already defined
					foreach (var defaultParameter in m_defaultParameters[type]) {
						if (!parameters.Data.ContainsKey (defaultParameter.Key)) {
							parameters.Data.Add (defaultParameter.Key, defaultParameter.Value);
						}
					}

					// InfoUrl comes from the registry only, so an INFO_PAGE value passed in the
					// bundle does not change it.
					if (m_defaultParameters [type].ContainsKey (BundleParameters.INFO_PAGE)) {
						InfoUrl = m_defaultParameters [type] [BundleParameters.INFO_PAGE];
					}
				}
			} catch (Exception ex) {
				log.Error (ex);
			}
		}

		private string m_infoUrl;
		public string InfoUrl {
			get { return m_infoUrl;}
			set {
				m_infoUrl = value;
				RaisePropertyChanged (() => InfoUrl);
			}
		}

		public IMvxCommand InfoItemClickCommand { get; set; }
	}
}
