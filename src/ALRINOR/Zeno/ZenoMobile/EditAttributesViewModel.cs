/*
 * Edits the attribute values of the feature that the application's editor holds for editing.
 * InitFromBundle fetches that feature and builds one AttributeViewModel per field through
 * AppUtilities. It skips fields that are already shown, so Refresh can run it again with the
 * stored bundle without adding duplicate rows. The menubar's Apply runs SaveFeatureAttributes,
 * which stores the changed values and then closes the view. Its Cancel closes the view without
 * storing anything. GetImageName and ShowSchemeAttributes both read the feature, so they rely on
 * InitFromBundle having set it first.
 */
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using log4net;
using MvvmCross.Core.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace ALRINOR.Zeno.ZenoMobile
{
    internal class EditAttributesViewModel : MvxViewModel
    {
        private OkCancelMenubarViewModel m_acceptCancelMenubarViewModel;
        private IMvxBundle m_bundleParameters;
        private IFeatureObject m_feature;
        private ObservableCollection<AttributeViewModel> m_fieldsViewModels;
        private INotificationManager m_NotificationManager;

        public OkCancelMenubarViewModel AcceptCancelMenubarViewModel
        {
            get { return m_acceptCancelMenubarViewModel; }
            set
            {
                m_acceptCancelMenubarViewModel = value;
                RaisePropertyChanged(() => AcceptCancelMenubarViewModel);
            }
        }

        public ObservableCollection<AttributeViewModel> FieldsViewModels
        {
            get { return m_fieldsViewModels; }
            set
            {
                m_fieldsViewModels = value;
                RaisePropertyChanged(() => FieldsViewModels);
            }
        }

        /// <summary>
        /// The collection and the menubar exist before InitFromBundle runs, so bindings always have
        /// a target to attach to.
        /// </summary>
        public EditAttributesViewModel(INotificationManager notificationManager)
        {
            m_NotificationManager = notificationManager;
            m_fieldsViewModels = new ObservableCollection<AttributeViewModel>();

            this.m_acceptCancelMenubarViewModel = new OkCancelMenubarViewModel();
            this.m_acceptCancelMenubarViewModel.Apply = new MvxCommand(this.SaveFeatureAttributes);
            this.m_acceptCancelMenubarViewModel.Cancel = new MvxCommand(this.NavigateBack);

            // Assigns the same instance back through the property only to raise the change
            // notification.
            this.AcceptCancelMenubarViewModel = m_acceptCancelMenubarViewModel;
        }

        /// <summary>
        /// Returns a file name only, without the folder: "&lt;dataset
        /// name&gt;_&lt;ObjId&gt;_&lt;yyyyMMdd_HHmmss&gt;.jpg". The folder is created if it is
        /// missing. If creating it fails, or no feature is set yet, the error is logged and the
        /// bare "&lt;timestamp&gt;.jpg" name is returned.
        /// </summary>
        public string GetImageName(string strFolder)
        {
            string strImageName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".jpg";

            try
            {
                if (!System.IO.Directory.Exists(strFolder))
                    System.IO.Directory.CreateDirectory(strFolder);

                strImageName = string.Format("{0}_{1}_{2}", ((IDataset)m_feature.ObjectClass).Name, m_feature.ObjId, strImageName);
            }
            catch (System.Exception e)
            {
                log.Error(e);
            }

            return strImageName;
        }

        protected override void InitFromBundle(IMvxBundle parameters)
        {
            try
            {
                this.m_bundleParameters = parameters;
                base.InitFromBundle(parameters);

                // The feature is fetched once. Later calls through Refresh keep using the same
                // feature even if the editor has changed FeatureToEdit since then.
                if (m_feature == null)
                {
                    m_feature = ((Editor)((IZenoMobileApplication)ZenoApp.GetInstance()).Editor).FeatureToEdit;
                }

                if (m_feature != null)
                {
                    for (int i = 0; i < m_feature.Table.Fields.NumFields; i++)
                    {
                        IField field = m_feature.Table.Fields.GetField(i);
                        // Matches on the Field object, so a refresh adds only fields that are not
                        // yet shown, and existing rows keep their unsaved edits.
                        if (!this.m_fieldsViewModels.Any(item => object.Equals(item.Field, field)))
                        {
                            // A null result means the field gets no row. The field index i is
                            // passed along with the field and the feature.
                            AttributeViewModel viewModel = AppUtilities.GetAttributeViewModel(field, m_feature, i);
                            if (viewModel != null)
                                m_fieldsViewModels.Add(viewModel);
                        }
                    }
                }
                // Reassigning the same collection raises PropertyChanged so that bound views
                // refresh.
                this.FieldsViewModels = m_fieldsViewModels;
            }
            catch (System.Exception e)
            {
                log.Error(e);
            }
        }

        /// <summary>
        /// Reuses the bundle saved by the last InitFromBundle call. That bundle is null if the view
        /// model was never initialized from one.
        /// </summary>
        public void Refresh()
        {
            this.InitFromBundle(this.m_bundleParameters);
        }

        public void ShowSchemeAttributes()
        {
            MvxBundle parameters = new MvxBundle();
            // The scheme editor finds the layer by the position of its feature class, which is
            // passed as a string under its LayerIndex key.
            parameters.Data.Add(FeatureSchemeAttributeEditorViewModel.LayerIndex, AppUtilities.GetFeatureClassIndex((IFeatureClass)m_feature.ObjectClass).ToString());

            FeatureSchemeAttributeEditorViewModel vm = new FeatureSchemeAttributeEditorViewModel();
            vm.Init(parameters);
            MvxExtensions.ShowDialogViewModel(this, vm);
        }

        private void NavigateBack()
        {
            this.ChangePresentation(new MvxClosePresentationHint(this));
        }

        /// <summary>
        /// Stores only the dirty rows. On the first Store failure it shows a notice and returns,
        /// which keeps the view open and leaves the feature unsaved, although the rows before it
        /// are already stored. A failure in Save is shown, but the view still closes.
        /// </summary>
        private void SaveFeatureAttributes()
        {
            bool hasIsDirty = false;
            foreach (AttributeViewModel vm in m_fieldsViewModels)
            {
                if (vm.IsDirty())
                {
                    hasIsDirty = true;
                    if (!vm.Store())
                    {
                        m_NotificationManager.ShowLong(Strings.AttributesStoreError);
                        return;
                    }
                }
            }
            try
            {
                // The feature is saved only when at least one value changed, so opening the view
                // and pressing OK does not rewrite an unchanged feature.
                if (hasIsDirty)
                    m_feature.Save();
            }
            catch (Exception)
            {
                m_NotificationManager.ShowLong(Strings.AttributesSavingError);
            }
            this.NavigateBack();
        }
        #region "Logs"
        protected static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion



    }
}
