/*
 * List item for one real-time correction profile, showing its name, description, a bitmap symbol
 * and an image key chosen by profile type. Its button command opens the properties screen for the
 * profile's type, but only for the active item. If the correction source is connected, a
 * confirmation dialog comes first, and on OK the source is disconnected before the screen opens.
 * ShowDialogViewModel shows any dialog model as a dialog fragment found through the view
 * container. The button is visible while the item is active and hidden whenever the profile is
 * locked.
 */
using Android.App;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.GNSS.Realtime;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Input;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.AppCore;

namespace ALRINOR.Zeno.SurveyEngines
{
    class RTKProfileItem : ALRINOR.Zeno.Framework.SelectableListViewItem
    {
        private Android.Graphics.Bitmap m_bmpSymbol;
        private bool m_bPropImageVisible = false;
        private ICommand m_cmdShowProperties;
        private IRealtimeProfile m_rtkProfile;
        public RTKProfileItem(IRealtimeProfile rtkProfile)
        {
            m_rtkProfile = rtkProfile;
            // SBAS profiles show a localized label instead of their stored name.
            Name = (m_rtkProfile.Type == RealtimeProfileType.SBAS) ? Localization.Strings.SatelliteBasedCorrections : m_rtkProfile.Name;
            Description = m_rtkProfile.Description;
            Symbol = GNSS.AppUtilities.GetRealtimeProfileImage(m_rtkProfile);
            Image = GetImage(m_rtkProfile);
            NotifyIsActiveChangedProperty = true;            
            IsLocked = m_rtkProfile.Locked;
            IsImageClickable = true;
            // Set last, so the button starts hidden whatever the earlier setters did.
            IsButtonVisible = false;                       
        }

        /// <summary>
        /// Returns an image key for the profile type. The beacon check comes before the radio
        /// check, so a device matching both gets Rtk_Beacon. A radio profile with neither kind of
        /// device, and any unlisted type, gets an empty string.
        /// </summary>
        string GetImage(IRealtimeProfile rtProfile)
        {
            switch (rtProfile.Type)
            {
                default:
                    return string.Empty;
                case RealtimeProfileType.Internet:
                    return "Rtk_Internet";
                case RealtimeProfileType.Radio:
                    if (rtProfile.Device is BeaconRadio)
                        return "Rtk_Beacon";
                    else
                    if (rtProfile.Device is Radio)
                        return "Rtk_Radio";
                    break;
                case RealtimeProfileType.SBAS:
                    return "Rtk_Sbas";
            }
            return string.Empty;
        }
        
        public string Image
        { get; set; }

        public Android.Graphics.Bitmap Symbol
        {
            get
            {
                return m_bmpSymbol;
            }
            set
            {
                m_bmpSymbol = value;
                RaisePropertyChanged(() => Symbol);
            }
        }


        public override bool IsActive
        {
            get
            {
                return base.IsActive;
            }
            set
            {
                base.IsActive = value;
                // The button follows the active state; this setter can show it again after
                // IsLocked hid it.
                IsButtonVisible = IsActive;
            }
        }

        public override bool IsLocked
        {
            get
            {
                return base.IsLocked;
            }
            set
            {
                base.IsLocked = value;
                // Locking hides the button, but unlocking does not show it again; it reappears
                // only when IsActive is next set to true.
                if (IsLocked)
                    IsButtonVisible = false;
                RaisePropertyChanged(() => IsLocked);
            }
        }

        void ShowRTKProfileProperties()
        {
            try
            {
                // Clicking the button on an inactive item does nothing.
                if (IsActive)
                {
                    if (GNSSMeasurementEngine.IsRTKSourceConnected())
                    {
                        ConfirmationDialogViewModel confirmEditDialog = new ConfirmationDialogViewModel();
                        confirmEditDialog.Title = ALRINOR.Zeno.Localization.Strings.RealtimeCorrections;
                        confirmEditDialog.Message = ALRINOR.Zeno.Localization.Strings.EditPropertiesActiveProfile;
                        // The properties screen is opened from the dialog's close handler, and
                        // only if the user confirms.
                        confirmEditDialog.OnClosed += ConfirmEditDialog_OnClosed;
                        ShowDialogViewModel(confirmEditDialog);
                    }
                    else
                        ShowPropertyViewModel();
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        void ShowPropertyViewModel()
        {
            try
            {
                Type viewModelType = null;
                // A profile type outside these three cases leaves viewModelType null.
                switch (m_rtkProfile.Type)
                {
                    case RealtimeProfileType.Internet:
                        viewModelType = typeof(InternetProfilePropertiesViewModel);
                        break;
                    case RealtimeProfileType.Radio:
                        viewModelType = typeof(RadioProfilePropertiesViewModel);
                        break;
                    case RealtimeProfileType.SBAS:
                        viewModelType = typeof(SBASProfilePropertiesViewModel);
                        break;
                }
                MvxViewModelRequest request = new MvxViewModelRequest(viewModelType, null, null, new MvxRequestedBy(MvxRequestedByType.Other));
                MvvmCross.Platform.Mvx.Resolve<MvvmCross.Core.Views.IMvxViewDispatcher>().ShowViewModel(request);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Shows a dialog model as a dialog fragment. If the container has no view registered for
        /// the model, the view type name is formed by dropping the last five characters of the
        /// model's full name, so ConfirmationDialogViewModel gives ConfirmationDialogView in the
        /// same assembly. That pair is then registered, so later lookups find it directly.
        /// </summary>
        public static void ShowDialogViewModel(IDialogViewModel dialogViewModel)
        {
            try
            {
                var container = MvvmCross.Platform.Mvx.Resolve<MvvmCross.Core.Views.IMvxViewsContainer>();
                var containedViewModelType = dialogViewModel.GetType();
                Type viewType = null;
                try
                {
                    viewType = container.GetViewType(dialogViewModel.GetType());
                }
                catch (KeyNotFoundException err)
                {
                    // try to use the name of the 
                    var property = containedViewModelType.AssemblyQualifiedName.Replace(containedViewModelType.FullName,
                        containedViewModelType.FullName.Substring(0, containedViewModelType.FullName.Length-5));
                    viewType = Type.GetType(property);

                    // register the view view-model pair seperate for the next 
                    container.Add(containedViewModelType, viewType);
                }

                // The view is created with its parameterless constructor and shown on the current
                // top activity's fragment manager with an empty tag.
                var view = Activator.CreateInstance(viewType) as MvvmCross.Droid.FullFragging.Fragments.MvxDialogFragment;
                view.ViewModel = (MvvmCross.Core.ViewModels.IMvxViewModel)dialogViewModel;

                var currentActivity = MvvmCross.Platform.Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity as Android.App.Activity;
                view.Show(currentActivity.FragmentManager, "");
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        void ConfirmEditDialog_OnClosed(DialogViewResult result)
        {
            // Any result other than OK leaves the connection and the properties screen untouched.
            if (result == DialogViewResult.OK)
            {
                //close the current connection when properties are edited
                GNSSMeasurementEngine.DisconnectRTKSource();

                ShowPropertyViewModel();                
            } 
        }

        public override object Value 
        {
            get
            {
                return m_rtkProfile;
            }
            set
            {
                // Assigning a value that is not an IRealtimeProfile sets the profile to null.
                m_rtkProfile = value as IRealtimeProfile;
            }
        }

        public override ICommand ButtonClickCommand
        {
            get
            {
                // The command is created once, on first access, and then reused.
                if (m_cmdShowProperties == null)
                {
                    m_cmdShowProperties = new MvxCommand(() => ShowRTKProfileProperties());
                }

                return m_cmdShowProperties;
            }
        }

        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
    }
}
