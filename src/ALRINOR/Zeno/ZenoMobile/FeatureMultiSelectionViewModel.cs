/*
 * Lets the user select several feature classes, with accept and cancel buttons on a menubar view
 * model. Each click flips the clicked row's IsSelected flag instead of clearing the other rows.
 * The whole item list can be replaced by a messenger notification of type SelectionChanged. When a
 * new feature class is created elsewhere, a row for it is added and toggled. Dispose releases both
 * messenger subscriptions.
 */
using MvvmCross.Core.ViewModels;
using System;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Map;
using MvvmCross.Plugins.Messenger;
using System.Collections.Generic;
using log4net;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class FeatureMultiSelectionViewModel : FeatureSelectionViewModelBase, IDialogViewModel, IDisposable
    {
        private readonly MvxSubscriptionToken m_SetChangedToken;
        private OkCancelMenubarViewModel m_acceptCancelMenubarViewModel;

        public FeatureMultiSelectionViewModel(IMvxMessenger messenger)
            : base(messenger)
        {
            // With MvxReference.Weak the messenger keeps the subscription only while the returned
            // token is alive, so the token is stored in a field until Dispose.
            m_SetChangedToken = messenger.Subscribe<ChangeNotification<IList<SelectableListViewItem>>>(FeaturesChanged, MvxReference.Weak);
            AcceptCancelMenubarViewModel = new OkCancelMenubarViewModel();
            // Routes the menubar buttons to the base Apply and Cancel commands, which raise
            // OnClosed with OK or Cancel.
            AcceptCancelMenubarViewModel.Apply = this.Apply;
            AcceptCancelMenubarViewModel.Cancel = this.Cancel;
        }

        private void FeaturesChanged(ChangeNotification<IList<SelectableListViewItem>> msg)
        {
            // Other notifications of the same payload type are ignored; only SelectionChanged
            // replaces the list.
            if (msg.Cookie.Equals(ChangeNotification.Type.SelectionChanged))
            {
                // Replaces the whole list through the property setter, which raises
                // property-changed so bindings pick up the new collection.
                FeatureClassItems = msg.Payload;
            }
        }

        protected override void InitFromBundle(IMvxBundle parameters)
        {
            base.InitFromBundle(parameters);
            if (parameters.Data.ContainsKey("Title"))
            {
                Title = parameters.Data["Title"].ToString();
            }
        }

        protected override void OnFeatureClassCreated(MvxNotificationMessage message)
        {
            try
            {
                object[] param = (object[])message.Parameters;
                // The message parameters are expected to be an array of the dialog result at index
                // 0 and the created layer at index 1; any other shape throws and is logged by the
                // catch below.
                if (message.Id == MvxNotificationMessage.MessageId.FeatureClassCreationViewClosed &&
                    (DialogViewResult)param[0] == DialogViewResult.OK)
                {
                    ILayer layer = (ILayer)param[1];
                    var newLayer = cast<IFeatureLayer>.obj(layer);
                    FeatureClassSelectionItem newItem = new FeatureClassSelectionItem{Name = layer.Name, Image = AppUtilities.GetLayerSymbolImage(layer), Value = newLayer};
                    FeatureClassItems.Add(newItem);
                    // Select toggles, so the new row's IsSelected ends up as the opposite of its
                    // starting value.
                    Select(newItem);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        protected override void Select(SelectableListViewItem obj)
        {
            try
            {
                obj.IsSelected = !obj.IsSelected;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        public void Dispose()
        {
            // Both the subclass token and the base class token are disposed here, ending both
            // subscriptions.
            m_SetChangedToken.Dispose();
            m_mvxSubToken.Dispose();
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
    }
}
