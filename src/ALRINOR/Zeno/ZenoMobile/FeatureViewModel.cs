/*
 * Holds one feature for display and passes the user's edit, remove and context-menu actions to the
 * editor, which it fetches from the ZenoApp singleton on each use. Each action catches and logs
 * any exception, so a failing editor call never reaches the UI.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Input;
using log4net;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.UIControls;
using Environment = System.Environment;
using Exception = System.Exception;
using Math = System.Math;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class FeatureViewModel : MvxViewModel
    {
        private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Name { get; set; }

        /// <summary>
        /// The remove button shows only when the editor has more than one active feature. If
        /// reading them throws, the list stays null and the button is hidden.
        /// </summary>
        public bool IsRemoveButtonVisible
        {
            get
            {
                List<IObject> activeFeatures = null;
                try
                {
                    activeFeatures = new List<IObject>(((IZenoMobileApplication)ZenoApp.GetInstance()).Editor.ActiveFeatures);
                }
                catch (Exception e)
                {
                    log.Error(e);
                }

                return activeFeatures != null && activeFeatures.Count > 1;
            }
        }

        public List<AttributeViewModel> Attributes { get; set; }

        /// <summary>
        /// Each read of these properties builds a new command object.
        /// </summary>
        public ICommand EditFeature => new MvxCommand(DoEditFeature);

        public ICommand RemoveFeature => new MvxCommand(DoRemoveFeature);

        public ICommand ShowContextMenu => new MvxCommand(DoShowContextMenu);

        public IFeatureObject Feature { get; internal set; }

        private void DoEditFeature()
        {
            // FeatureToEdit is set before navigating so the edit view model can find the feature
            // when it starts. Swapping the two steps would open it without a feature.
            try
            {
                ((Editor)((IZenoMobileApplication)ZenoApp.GetInstance()).Editor).FeatureToEdit = Feature;
                ShowViewModel<EditAttributesViewModel>();
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        private void DoRemoveFeature()
        {
            try
            {
                ((IZenoMobileApplication)ZenoApp.GetInstance()).Editor.RemoveActiveFeature(Feature);
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        private void DoShowContextMenu()
        {
            try
            {
                ((IZenoMobileApplication)ZenoApp.GetInstance()).Editor.ShowContextMenu(Feature);
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

    }
}
