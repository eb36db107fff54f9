using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Input;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using log4net;
using log4net.Core;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.FullFragging.Fragments;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;

namespace ALRINOR.Zeno.SurveyEngines
{
    /// <summary>
    /// This Class is for the CoordinateSystemItem.
    /// </summary>
    internal class CoordinateSystemItem : SelectableListViewItem
    {
        #region Variables.

        /// <summary>
        /// Logger for this class.
        /// </summary>
        protected static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        /// <summary>
        /// Member variable.
        /// </summary>
        protected ICommand m_cmdShowProperties;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="CoordinateSystemItem"/> class.
        /// </summary>
        public CoordinateSystemItem() 
        {
            NotifyIsActiveChangedProperty = true;   
        }
        #region Properties.

        /// <summary>
        /// Gets or sets the IsContainer.
        /// </summary>
        public bool IsContainer { get; set; }

        /// <summary>
        /// Gets or sets the RadioButtonVisibility.
        /// </summary>
        public ZenoVisibility RadioButtonVisibility { get; set; }

        /// <summary>
        /// Gets or sets the ImageVisibility.
        /// </summary>
        public ZenoVisibility ImageVisibility { get; set; }

        /// <summary>
        /// Gets or sets the PropertyImage.
        /// </summary>
        public string PropertyImage { get; set; }

        /// <summary>
        /// The show dialog view model.
        /// </summary>
        /// <param name="dialogViewModel">
        /// The dialog view model.
        /// </param>
        public static void ShowDialogViewModel(IDialogViewModel dialogViewModel)
        {
            // Failures anywhere in lookup, creation or showing are logged, and no dialog appears.
            try
            {
                var serv = Mvx.Resolve<IMvxViewsContainer>();
                var type = dialogViewModel.GetType();
                Type preViewType = null;

                try
                {
                    // Resolves the view registered for the view model type. An unregistered type
                    // throws KeyNotFoundException and falls through to the name-based lookup
                    // below.
                    preViewType = serv.GetViewType(dialogViewModel.GetType());
                }
                catch (System.Collections.Generic.KeyNotFoundException)
                {
                    var asm = type.AssemblyQualifiedName;
                    var name = type.FullName;

                    // Drops the last five characters of the type name and keeps the assembly part,
                    // e.g. "Ns.FooViewModel" becomes "Ns.FooView".
                    preViewType = Type.GetType(asm.Replace(type.FullName, name.Substring(0, name.Length - 5)));
                    // Registers the derived view so later calls for this type take the normal
                    // lookup.
                    serv.Add(type, preViewType);
                }
                
                // The view type must derive from MvxDialogFragment.
                var view = Activator.CreateInstance(preViewType) as MvxDialogFragment;
                view.ViewModel = (IMvxViewModel)dialogViewModel;
                
                // Shown on the fragment manager of whichever activity is on top at the time of the
                // call.
                var fragmentManager = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity.FragmentManager;
                
                view.Show(fragmentManager, "");
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Shows the coordinate system info.
        /// </summary>
        private void ShowCoordinateSystemInfo()
        {
            try
            {
                // Container entries and inactive entries ignore taps.
                if (IsContainer || !IsActive)
                {
                    return;
                }

                // Value must hold a SpatialReferences.IName.
                var spatialRef = ((SpatialReferences.IName)Value).Open() as SpatialReferences.ISpatialReference;
                
                ShowDialogViewModel(new CoordinateSystemInfoViewModel(spatialRef) { Title = spatialRef.Name });
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }
         
        /// <summary>
        /// Gets the ButtonClickCommand.
        /// </summary>
        public override ICommand ButtonClickCommand
        {
            get
            {
                // Created on first access and reused afterwards, so bindings always get the same
                // command.
                return m_cmdShowProperties = m_cmdShowProperties ?? new MvxCommand(ShowCoordinateSystemInfo);
            }
        }

        #endregion
    }
}
