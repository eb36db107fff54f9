/*
 * Lets the user pick exactly one feature class, and the pick closes the dialog right away by
 * raising OnClosed with OK. Every row is cleared before the chosen one is marked and remembered in
 * m_itemSelected. The first row with the same name is marked as well. A feature class created in
 * another view is added as a row and selected at once, which also closes the dialog.
 */
using MvvmCross.Plugins.Messenger;
using System;
using System.Linq;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.Map;
namespace ALRINOR.Zeno.ZenoMobile
{
    public class FeatureSingleSelectionViewModel : FeatureSelectionViewModelBase
    {
        private SelectableListViewItem m_itemSelected;

        public FeatureSingleSelectionViewModel(IMvxMessenger messenger)
            : base(messenger)
        {
        }

        /// <summary>
        /// No Dispose method exists here, so the base subscription token is released only when the
        /// finalizer runs.
        /// </summary>
        ~FeatureSingleSelectionViewModel()
        {
            m_mvxSubToken.Dispose();
        }

        public override void Clear()
        {
            base.Clear();
            m_itemSelected = null;
        }

        protected override void Select(SelectableListViewItem itemSelected)
        {
            try
            {
                if (m_itemSelected != null)
                {
                    m_itemSelected.IsSelected = false;
                }
                // Clears every selected row, not only the remembered one, so exactly one row stays
                // marked after the next steps.
                FeatureClassItems.Where(x => x.IsSelected).ToList().ForEach(x => x.IsSelected = false);
                itemSelected.IsSelected = true;
                m_itemSelected = itemSelected;
                // If several rows share the name, the first of them is also marked; a null Name or
                // an empty list throws here and is caught and logged before OK is raised.
                FeatureClassItems.Where(x => x.Name.Equals(m_itemSelected.Name)).FirstOrDefault().IsSelected = true;
                // Selection doubles as confirmation: choosing a row closes the dialog with OK.
                OnOkButtonClicked();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        protected override void OnFeatureClassCreated(MvxNotificationMessage message)
        {
            try
            {
                object[] param = (object[])message.Parameters;
                if (message.Id == MvxNotificationMessage.MessageId.FeatureClassCreationViewClosed &&
                    (DialogViewResult)param[0] == DialogViewResult.OK)
                {
                    ILayer layer = (ILayer)param[1];
                    var newLayer = cast<IFeatureLayer>.obj(layer);
                    FeatureClassSelectionItem newItem = new FeatureClassSelectionItem { Name = layer.Name, Image = AppUtilities.GetLayerSymbolImage(layer), Value = newLayer };
                    FeatureClassItems.Add(newItem);
                    Select(newItem);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        public SelectableListViewItem SelectedItem
        {
            get => m_itemSelected;
            // Setting this does not change any row's IsSelected flag.
            set => m_itemSelected = value;
        }
    }
}
