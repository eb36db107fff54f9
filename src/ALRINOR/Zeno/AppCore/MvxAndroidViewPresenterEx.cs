/*
 * Routes MvvmCross view model requests. Dialog view models are loaded at once and handed to the
 * dialog display. Requests whose view model type implements a registered interface go to that
 * interface's fragment host. Anything else falls through to the standard Android presenter. Any
 * exception during routing is logged and not rethrown.
 */
using System;
using System.Collections.Generic;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using System.Reflection;
using ALRINOR.Zeno.Framework;
using log4net;

namespace ALRINOR.Zeno.AppCore
{

    public class MvxAndroidViewPresenterEx : MvxAndroidViewPresenter, IFragmentPresenter
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// Keys are interface names looked up with Type.GetInterface. Registering a name again
		/// replaces the earlier host.
		/// </summary>
		private Dictionary<string, IFragmentHost> m_dictTypeName2FragHost = new Dictionary<string, IFragmentHost>();

        public override void Show(MvxViewModelRequest request)
        {
            try
            {
                // A dialog view model is made here and shown in its dialog fragment, so the caller
                // (DialogService) knows it once Show returns.
                if (typeof(IDialog).IsAssignableFrom(request.ViewModelType))
                {
                    this.ShowDialogViewModel(Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null));
                    return;
                }
				// The first entry whose interface the view model implements decides the outcome;
				// no later entries are checked.
				foreach(KeyValuePair<string, IFragmentHost> item in m_dictTypeName2FragHost)
				{
					if (request.ViewModelType.GetInterface(item.Key) != null)
					{
						if (!item.Value.Show(request))
						{
							// A host returning false declines the request, so the loop stops and
							// the base presenter shows it instead.
							break;
						}
						return;
					}
				}
                base.Show(request);
            }
            catch (Exception x)
            {
                log.Error(x);
            }
        }

		public void Register(string InterfaceName, IFragmentHost Host)
		{
			m_dictTypeName2FragHost[InterfaceName] = Host;
		}
    }
}
