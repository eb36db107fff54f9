/*
 * Builds the antenna settings list for a GNSS survey screen and opens a dialog for whichever entry
 * is tapped. The constructor reads unit, survey and engine settings, creates the entry items,
 * picks the set and order by product and sensor type, and publishes them through Items. The
 * ShowSettings command hands each tapped entry to ShowSettingsView, which matches it by Name
 * against the template items held in fields. Dialog view models are created on first use and
 * cached. Their close handlers refresh an entry's Description, persist the chosen antenna, or
 * reset the device.
 */
using log4net;
using ALRINOR.Zeno.Framework;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Input;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.AppCore;
using MvvmCross.Core.ViewModels;
using ALRINOR.Zeno.SpatialReferences;
using GNSS = ALRINOR.Zeno.GNSS;

namespace ALRINOR.Zeno.SurveyEngines
{
   internal class AntennaSettingsViewModel : MvxViewModel
   {
      private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

      #region Variables 
      /// <summary>
      /// Fixed-point format with three decimals, used only for the antenna height text.
      /// </summary>
      const string c_strNumFormat = "F3";

      private GNSS.Devices.IGNSSDevice m_gnssDevice;
      private ISystemSettings m_systemSettings;
      private ISurveyEngineSettings m_surveyEngSettings;
      /// <summary>
      /// Backing store for Items; the constructor fills it once and the entries are not rebuilt
      /// afterwards.
      /// </summary>
      private ObservableCollection<SelectableListViewItem> m_lstSettingsItems = new ObservableCollection<SelectableListViewItem>();
      /// <summary>
      /// Created only for Viva sensors, and only when the driver reports antennas; otherwise it
      /// stays null.
      /// </summary>
      SelectionListDialogViewModel m_dlgSelectAntennaType;
      private IDialogViewModel m_dlgAntennaHt;
      private IDialogViewModel m_dlgCutOffAngle;
      private IDialogViewModel m_dlgAntennaInfo;
      private IDialogViewModel m_dlgConfirmReset;
      readonly INotificationManager m_NotificationManager;

      private MvxCommand<SelectableListViewItem> m_showSettingsCmd;
      private SelectableListViewItem m_setAntennaHt;
      private SelectableListViewItem m_setAntennaInfo;
      /// <summary>
      /// Antenna height is read in meters and converted from this reference to
      /// m_scalarRefCurrentUnit for display.
      /// </summary>
      private IScalarReference m_scalarRefMeter;
      private IScalarReference m_scalarRefCurrentUnit;

      /// <summary>
      /// Keyed by antenna code, so the selection dialog lists antennas in ascending code order; Add
      /// throws if the driver reports the same code twice.
      /// </summary>
      SortedList<GNSSAntennaCode, SelectableListViewItem> m_slstAntCode2Item;
      private SelectableListViewItem m_setCutOffAngle;
      private SelectableListViewItem m_setResetAntenna;
      private SelectableListViewItem m_setSelectAntennaType;
      private SelectableListViewItem m_upgradeAntenna;
      #endregion

      public AntennaSettingsViewModel(
         INotificationManager notificationManager
      )
      {
         Title = Strings.AntennaSettings;

         m_NotificationManager = notificationManager;
         // Any failure during setup is logged and swallowed, so the screen can open with a partial
         // or empty list.
         try
         {
            m_systemSettings = ZenoApp.GetInstance().SystemSettings;
            // The cast assumes the stored unit settings object is a UnitSettings; anything else
            // throws into the catch below.
            var unitSettings = (UnitSettings)m_systemSettings.Get(UnitSettings.Name);
            m_scalarRefCurrentUnit = unitSettings.UnitOfLength;
            IScalarReferenceFactory scalFac = new ScalarReferenceFactoryClass();
            m_scalarRefMeter = scalFac.GetScalarReferenceByType((int)alrinorScalarReferenceType.alrinorUnitMeters);

            //---------------------------------------------------
            // Cut Off Angle
            //---------------------------------------------------
            m_setCutOffAngle = new SelectableListViewItem
            {
               Name = Strings.CutOffAngle,
               IsButtonVisible = false
            };

            //---------------------------------------------------
            // Antenna height
            //---------------------------------------------------
            if (ZenoApp.GetInstance().Product == ProductType.kGNSS)
            {
               // The height entry exists only for the kGNSS product; later code tests it for null
               // to decide whether to list it and whether it can be matched.
               m_setAntennaHt = new SelectableListViewItem
               {
                  Name = Strings.AntennaHt,
                  IsButtonVisible = false
               };
            }

            m_setResetAntenna = new SelectableListViewItem
            {
               Name = Strings.ResetAntenna,
               Description = Strings.ResetAntennaDesc,
               IsButtonVisible = false
            };

            m_setAntennaInfo = new SelectableListViewItem
            {
               Name = Strings.Info,
               Description = Strings.AntennaInfo,
               IsButtonVisible = false
            };

            m_setSelectAntennaType = new SelectableListViewItem
            {
               Name = Strings.AntennaType,
               IsButtonVisible = false
            };
            m_upgradeAntenna = new SelectableListViewItem
            {
               Name = Strings.UpgradeAntennaTitle,
               Description = Strings.UpgradeAntennaDescription,
               IsButtonVisible = false
            };

            // Must be assigned before GetCutOffAngleAsText, which reads the value from these
            // settings.
            m_surveyEngSettings = GNSSMeasurementEngine.Settings;
            m_setCutOffAngle.Description = GetCutOffAngleAsText();

            // Needed before the sensor check below and by the reset, info and upgrade actions.
            m_gnssDevice = GNSSMeasurementEngine.Device;
            if (m_setAntennaHt != null)
            {
               m_setAntennaHt.Description = GetAntennaHeightAsText();
            }

            SelectableListViewItem[] arrSettingsItems = null;
            // Only Viva sensors get the antenna type entry; PrepareAntennaTypeDialog also writes
            // that entry's Description, so it must run after the item exists.
            if (m_gnssDevice.SensorType == GNSSSensorType.kGNSSSensorViva)
            {
               PrepareAntennaTypeDialog();
               if (m_setAntennaHt == null)
               {
                  // Array order is the on-screen order; the height entry, when present, always
                  // follows the cut-off angle.
                  arrSettingsItems = new SelectableListViewItem[] 
                     {
                        m_setCutOffAngle, 
                        m_setSelectAntennaType,
                        m_upgradeAntenna, 
                        m_setResetAntenna,
                        m_setAntennaInfo
                     };
               }
               else
               {
                  arrSettingsItems = new SelectableListViewItem[] 
                     {
                        m_setCutOffAngle,
                        m_setAntennaHt,
                        m_setSelectAntennaType,
                        m_upgradeAntenna, 
                        m_setResetAntenna,
                        m_setAntennaInfo
                     };
               }
            }
            else
            {
               if (m_setAntennaHt == null)
               {
                  arrSettingsItems = new SelectableListViewItem[] 
                     {
                        m_setCutOffAngle, 
                        m_setResetAntenna,
                        m_upgradeAntenna,
                        m_setAntennaInfo
                     };
               }
               else
               {
                  arrSettingsItems = new SelectableListViewItem[] 
                     {
                        m_setCutOffAngle, 
                        m_setAntennaHt, 
                        m_setResetAntenna,
                        m_upgradeAntenna,
                        m_setAntennaInfo
                     };
               }
            }
            foreach (var item in arrSettingsItems)
            {
               m_lstSettingsItems.Add(item);
            }
            // Assigns the same collection instance, but the setter still raises PropertyChanged so
            // bindings pick up the filled list.
            Items = m_lstSettingsItems;
         }
         catch (Exception e)
         {
            log.Error(e);
         }
      }

      private void SetAntennaName()
      {
         GNSS.IGNSSAntenna[] arrAntennas = null;
         // A null driver leaves arrAntennas null, and the Description is then left unchanged.
         IGNSSDeviceDriver gnssDeviceDriver = (IGNSSDeviceDriver)(new SurveyDeviceDriverFactory()).GetDriverByID(AlrinorSurveyDeviceDriverIDs.GNSS.Zeno20);
         if (gnssDeviceDriver != null)
         {
            arrAntennas = gnssDeviceDriver.SupportedAntennas;
         }

         if (arrAntennas != null)
         {
            var eLastUsedAntenna = GNSSMeasurementEngine.Settings.Devices.GNSSSettings.LastUsedAntenna;

            //Check for unknown antenna, if so set it to GPSAntenna
            if (eLastUsedAntenna == GNSSAntennaCode.Unknown)
            {
               eLastUsedAntenna = GNSSAntennaCode.kLEIAS115;
            }
            // Array.Find returns null when no supported antenna has the code, so the
            // null-conditional sets Description to null in that case.
            m_setSelectAntennaType.Description = Array.Find(arrAntennas, (additional) => additional.Code == eLastUsedAntenna)?.Name;
         }
      }

      /// <summary>
      /// Navigation data is passed as strings: type names for the controllers, plus "True" or
      /// "False" for online licensing, which is "True" only for a Viva sensor.
      /// </summary>
      private void ShowUpgradeAntennaViewModel()
      {
         MvxBundle bundle = new MvxBundle();
         bundle.Data.Add("IFileSelectionController", typeof(NovatelLicenseController).FullName);
         bundle.Data.Add("ILicenseFileController", typeof(NovatelLicenseController).FullName);
         bundle.Data.Add("ProductType", ZenoApp.GetInstance().Product.ToString());
         bundle.Data.Add("IUpdateManager", typeof(MyWorldUpdateManager).FullName);
         bundle.Data.Add("GetLicenseOnlineEnabled", (m_gnssDevice.SensorType == GNSSSensorType.kGNSSSensorViva).ToString());
         bundle.Data.Add(MyWorldUpdateManager.BundleParameters.ComponentName, UpdateCode.kGNSS.ToString());
         bundle.Data.Add(MyWorldUpdateManager.BundleParameters.ApplicationVersion, Product.Info(ZenoApp.GetInstance().Product).Version);
         bundle.Data.Add(MyWorldUpdateManager.BundleParameters.EquipmentNumber, SystemInfo.GetEquipmentId().ToString());
         ShowViewModel<LicenseOverviewViewModel>(bundle);
      }

      #region Public Members
      public ObservableCollection<SelectableListViewItem> Items
      {
         get
         {
            return m_lstSettingsItems;
         }
         set
         {
            m_lstSettingsItems = value;
            RaisePropertyChanged(() => Items);
         }
      }

      public ICommand ShowSettings
      {
         get
         {
            // Created on first access and reused, so every binding shares one command instance.
            m_showSettingsCmd = m_showSettingsCmd ??
               new MvxCommand<SelectableListViewItem>(ShowSettingsView);
            return m_showSettingsCmd;
         }
      }

      public string Title { get; private set; }
      #endregion

      #region Private Methods

      /// <summary>
      /// Reads engine setting 15000 and appends a degree sign, so a stored value of 10 shows as
      /// "10°".
      /// </summary>
      private string GetCutOffAngleAsText()
      {
         object objVal;
         m_surveyEngSettings.Get(15000, out objVal);
         return objVal.ToString() + "°";
      }

      /// <summary>
      /// A converted height of 1.23456 is shown as "1.235" followed by the unit abbreviation, with
      /// the decimal separator taken from the current UI culture.
      /// </summary>
      private string GetAntennaHeightAsText()
      {
         double ht = ((SurveySettings)m_systemSettings.Get(SurveySettings.Name)).AntennaHeight;
         return m_scalarRefMeter.Convert(ht, m_scalarRefCurrentUnit).ToString(c_strNumFormat /*F3*/, CultureInfo.CurrentUICulture) + m_scalarRefCurrentUnit.Abbreviation;
      }

      /// <summary>
      /// Builds the antenna type selection dialog from the driver's supported antennas and
      /// preselects the last used one.
      /// </summary>
      private void PrepareAntennaTypeDialog()
      {
         GNSS.IGNSSAntenna[] arrAntennas = null;
         IGNSSDeviceDriver gnssDeviceDriver = (IGNSSDeviceDriver)(new SurveyDeviceDriverFactory()).GetDriverByID(AlrinorSurveyDeviceDriverIDs.GNSS.Zeno20);
         if (gnssDeviceDriver != null)
         {
            arrAntennas = gnssDeviceDriver.SupportedAntennas;
         }

         if (arrAntennas != null)
         {
            m_dlgSelectAntennaType = new SelectionListDialogViewModel();
            m_dlgSelectAntennaType.Title = Strings.AntennaType;
            m_dlgSelectAntennaType.OnClosed += SelectAntennaTypeViewModel_OnClosed;

            m_slstAntCode2Item = new SortedList<GNSSAntennaCode, SelectableListViewItem>();
            foreach (var ant in arrAntennas)
            {
               m_slstAntCode2Item.Add(ant.Code,
                  new SelectableListViewItem
                  {
                     Name = ant.Name,
                     Value = ant,
                     IsButtonVisible = false
                  });
            }

            // A copy of the sorted values, so the dialog's list order follows antenna code order.
            m_dlgSelectAntennaType.Items = new List<SelectableListViewItem>(m_slstAntCode2Item.Values);
            var eLastUsedAntenna = GNSSMeasurementEngine.Settings.Devices.GNSSSettings.LastUsedAntenna;

            //Check for unknown antenna, if so set it to GPSAntenna
            if (eLastUsedAntenna == GNSSAntennaCode.Unknown)
            {
               eLastUsedAntenna = GNSSAntennaCode.kLEIAS115;
            }

            // The indexer requires the code to be among the driver's antennas; otherwise
            // KeyNotFoundException propagates to the constructor's catch and the list is not
            // published.
            m_dlgSelectAntennaType.SelectedItem = m_slstAntCode2Item[eLastUsedAntenna];
            m_setSelectAntennaType.Description = ((GNSS.IGNSSAntenna)m_dlgSelectAntennaType.SelectedItem.Value).Name;
         }
      }

      #endregion

      #region Event Handlers

      /// <summary>
      /// Entries are told apart only by Name, so every listed entry needs a distinct name; a tapped
      /// item matching none of them does nothing.
      /// </summary>
      private void ShowSettingsView(SelectableListViewItem settingsItem)
      {
         try
         {
            if (settingsItem.Name == m_setCutOffAngle.Name)
            {
               // Created and subscribed once, so the close handler is attached only one time
               // however often the dialog is opened.
               if (m_dlgCutOffAngle == null)
               {
                  m_dlgCutOffAngle = new CutOffAngleViewModel();
                  m_dlgCutOffAngle.OnClosed += CutOffAngleViewModel_OnClosed;
               }
               this.ShowDialogViewModel((MvxViewModel)m_dlgCutOffAngle);
            }
            else if ((m_setAntennaHt != null) && (settingsItem.Name == m_setAntennaHt.Name))
            {
               if (m_dlgAntennaHt == null)
               {
                  m_dlgAntennaHt = new AntennaHeightViewModel();
                  m_dlgAntennaHt.OnClosed += AntennaHeightViewModel_OnClosed;
               }
               this.ShowDialogViewModel((MvxViewModel)m_dlgAntennaHt);
            }
            else if (settingsItem.Name == m_setResetAntenna.Name)
            {
               // Resetting needs a connected device; otherwise a short notice is shown and no
               // dialog opens.
               if ((m_gnssDevice == null) || !m_gnssDevice.IsConnected())
               {
                  m_NotificationManager.ShowShort(Strings.ConnectToReset);
                  return;
               }
               //No need to recreate this
               if (m_dlgConfirmReset == null)
               {
                  m_dlgConfirmReset = new ConfirmationDialogViewModel();
                  m_dlgConfirmReset.Title = Strings.ResetAntenna;
                  m_dlgConfirmReset.Message = Strings.MsgResetDeviceToFactoryDefault;
                  m_dlgConfirmReset.OnClosed += DlgConfirmReset_OnClosed;
               }
               this.ShowDialogViewModel((MvxViewModel)m_dlgConfirmReset);
            }
            else if (settingsItem.Name == m_setAntennaInfo.Name)
            {
               if ((m_gnssDevice == null) || !m_gnssDevice.IsConnected())
               {
                  m_NotificationManager.ShowShort(Strings.ConnectToShowInfo);
                  return;
               }
               // Unlike the other dialogs, this one has no close handler, since nothing on this
               // screen depends on its result.
               if (m_dlgAntennaInfo == null)
               {
                  m_dlgAntennaInfo = new AntennaInfoViewModel();
               }
               this.ShowDialogViewModel((MvxViewModel)m_dlgAntennaInfo);
            }
            else if (settingsItem.Name == m_setSelectAntennaType.Name)
            {
               // The type entry only appears for Viva sensors, which are also the only case where
               // this dialog is built.
               this.ShowDialogViewModel(m_dlgSelectAntennaType);
            }
            else if (settingsItem.Name == m_upgradeAntenna.Name)
            {
               // Dropping the cached info dialog makes the next Info tap build a new
               // AntennaInfoViewModel after an upgrade.
               m_dlgAntennaInfo = null;
               ShowUpgradeAntennaViewModel();
            }
         }
         catch (Exception e)
         {
            log.Error(e);
         }
      }

      /// <summary>
      /// Runs for any result, including Cancel, and re-reads the setting rather than trusting the
      /// dialog.
      /// </summary>
      private void CutOffAngleViewModel_OnClosed(DialogViewResult result)
      {
         m_setCutOffAngle.Description = GetCutOffAngleAsText();
      }

      /// <summary>
      /// Only subscribed when the height entry exists, so m_setAntennaHt is non-null here.
      /// </summary>
      private void AntennaHeightViewModel_OnClosed(DialogViewResult result)
      {
         m_setAntennaHt.Description = GetAntennaHeightAsText();
      }

      private void SelectAntennaTypeViewModel_OnClosed(DialogViewResult result)
      {
         try
         {
            if (result == DialogViewResult.OK)
            {
               // The as-cast yields null when the selected item does not hold an antenna; then
               // Unknown is stored and InfoUnknown is shown.
               GNSS.IGNSSAntenna antenna = m_dlgSelectAntennaType.SelectedItem.Value as GNSS.IGNSSAntenna;
               GNSSSettings gnssSettings = GNSSMeasurementEngine.Settings;

               gnssSettings.Devices.GNSSSettings.LastUsedAntenna = (antenna == null ? GNSSAntennaCode.Unknown : antenna.Code);

               m_setSelectAntennaType.Description = (antenna == null ? Strings.InfoUnknown : antenna.Name);

               // Saving comes after both in-memory updates, so a save failure is logged while the
               // new Description stays visible.
               gnssSettings.Save();
            }
         }
         catch (Exception e)
         {
            log.Error(e);
         }
      }

      private void DlgConfirmReset_OnClosed(DialogViewResult result)
      {
         try
         {
            // The device is reset only on OK; Cancel leaves it untouched.
            if (result == DialogViewResult.OK)
            {
               m_gnssDevice.Reset();
               m_NotificationManager.ShowShort(Strings.ResetSuccess);
            }
         }
         catch (Exception e)
         {
            log.Error(e);
         }
      }

      #endregion
   }
}
