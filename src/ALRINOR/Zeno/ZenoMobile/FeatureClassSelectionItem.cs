/*
 * Represents one feature-class row in a selection list that also holds a feature and offers a
 * finalize button for it. Clicking the button checks the feature's shape with
 * AppUtilities.IsFeatureFinalizable. If the check fails, an information dialog is shown. If it
 * passes, a yes/no confirmation is shown, and accepting it removes the feature through the
 * application editor and takes this row out of the parent view model's list. The row's Value is
 * then set to the map layer whose name matches the row name without its bracketed suffix.
 */
using log4net;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Map;
using MvvmCross.Core.ViewModels;
using System;
using System.Reflection;
using System.Windows.Input;

namespace ALRINOR.Zeno.ZenoMobile
{
    class FeatureClassSelectionItem : SelectableListViewItem
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private MvxCommand m_cmdFinalizeFeatureBtnClicked;

        public FeatureClassSelectionItem()
            : base()
        {
        }

        public IFeatureObject Feature { get; set; }

        public FeatureSelectionViewModelBase ParentModel { get; set; }

        public override ICommand ButtonClickCommand
        {
            // When IsButtonClickable is false this returns null and also drops the cached command,
            // so the next read while clickable builds a new MvxCommand; while clickable the same
            // cached command is returned on every read.
            get { return m_cmdFinalizeFeatureBtnClicked = IsButtonClickable ? m_cmdFinalizeFeatureBtnClicked ?? new MvxCommand(OnFinalizeFeatureClicked) : null; }
        }

        private void OnFinalizeFeatureClicked()
        {
            try
            {
                if (Feature == null) return;
                IDialogViewModel vmMsg;
                // A shape that fails the check only gets an information dialog with no OnClosed
                // handler, so nothing is removed on that path.
                if (!AppUtilities.IsFeatureFinalizable(Feature.Shape))
                {
                    vmMsg = new ConfirmationDialogViewModel();
                    vmMsg.Title = Strings.ConfirmFinalizeFeatureTitle;
                    vmMsg.Message = Strings.FinalizeFeatureMessage;
                    MvxExtensions.ShowDialogViewModel(null, (MvxViewModel)vmMsg);
                }
                else
                {
                    var vm = new ConfirmationDialogViewModel
                    {
                        Title = Strings.ConfirmFinalizeFeatureTitle,
                        Message = Strings.AskToFinalizeFeatureMsg,
                        AcceptButtonText = SurveyEngines.Strings.Yes,
                        CancelButtonText = SurveyEngines.Strings.No
                    };

                    ((IDialogEvents)vm).OnClosed += OnFinalizeFeatureDialogClosed;

                    MvxExtensions.ShowDialogViewModel(null, vm);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void OnFinalizeFeatureDialogClosed(DialogViewResult result)
        {
            try
            {
                if (result == DialogViewResult.OK)
                {
                    // Cuts the name just before the character that precedes the last '(': for
                    // "Roads (2)" the '(' is at 6, lastIndex is 5, and Name becomes "Roads"; with
                    // no '(' the index is -2 and Name is left as is.
                    var lastIndex = Name.LastIndexOf('(') - 1;
                    if (lastIndex > 0)
                    {
                        Name = Name.Substring(0, lastIndex);
                    }

                    IFeatureLayer layerInEditMode = null;
                    IZenoMobileApplication zenoApp = (IZenoMobileApplication)ZenoApp.GetInstance();
                    var map = zenoApp.Map;
                    // Stops at the first layer whose name equals the trimmed Name; if none
                    // matches, layerInEditMode stays null and Value is set to null below.
                    for (int i = 0; i < map.NumLayers && layerInEditMode == null; ++i)
                    {
                        var layer = map.GetLayer(i);
                        if (layer.Name == Name)
                        {
                            layerInEditMode = cast<IFeatureLayer>.obj(layer);
                        }
                    }
                    Editor editor = (Editor)zenoApp.Editor;

                    editor.RemoveFeature(Feature, true);
                    if (ParentModel != null)
                    {
                        ParentModel.FeatureClassItems.Remove(this);
                        // Assigning the list to itself runs the setter, which raises the
                        // property-changed notification so bound views refresh after the removal.
                        ParentModel.FeatureClassItems = ParentModel.FeatureClassItems;
                    }
                    Value = layerInEditMode;
                    // Clearing Feature makes any later click on this row return at the null check
                    // without showing a dialog.
                    Feature = null;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
    }
}
