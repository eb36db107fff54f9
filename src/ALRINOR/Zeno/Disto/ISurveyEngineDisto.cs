using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.GNSS;
using ALRINOR.Zeno.SurveyComputations;
using ALRINOR.Zeno.SurveyEngines;
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Disto
{
    /// <summary>
    /// SurveyEngine Settings
    /// </summary>
    /// 
    [Guid("F8965BDC-5DC4-41AA-ABBB-D5E17B2E16C1"), ComVisible(true)]
    public enum DistoSetupConfig
    {
        /// <summary>
        /// ItemConstants.DistoOnLeftSide
        /// </summary>
        DistoOnLeftSide,
        /// <summary>
        /// ItemConstants.DistoOnRightSide
        /// </summary>
        DistoOnRightSide
    }

   /// <summary>
   /// double pole or tripod
   /// </summary>
    [Guid("257DD03E-E720-43C4-9FA0-55761512017B"), ComVisible(true)]
    public enum DistoSetupType
    {
        /// <summary>
        /// With default numbering Pole is 0 and Tripod is 1. The enum is COM-visible, so reordering
        /// changes the values COM clients see.
        /// </summary>
        Pole,
        Tripod
    }

    /// <summary>
    /// Public enumeration of all available settings for this SurveyEngine
    /// </summary>
    [Guid("EEE782E0-13AF-4E00-A957-895C37D7F2D3"), ComVisible(true)]
    public enum DistoSurveyEngineSettingIDs
    {
        /// <summary>
        /// The IDs start at 20000. SetupConfiguration and InstrumentHeight take 20001 and 20002 by
        /// implicit increment, so a member inserted in between shifts every later value.
        /// </summary>
        SetupType = 20000,
        SetupConfiguration,
        InstrumentHeight
    }

    /// <summary>
    /// This is a COM-visible dual interface. Its Guid identifies it to COM clients and has to stay
    /// the same.
    /// </summary>
    [System.Reflection.Obfuscation(Feature = "renaming")]
    [Guid("506A9F6E-1EB2-4A9F-BB89-DB081A29C7C4"), ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    /// <summary>
    /// SurveyEngine DISTO: this SurveyEngine computes angles, distances and CogoPoints of laser distance measurements done with a
    /// ALRINOR DISTO. The DISTO uses Bluetooth to connect to the Zeno device; internally it connects through a serial port.
    /// </summary>
    public interface ISurveyEngineDisto
    {
        ITPSSetup Setup { get; set; }

        double InstrumentHeight { get; set;}
        DistoSetupType SetupType {get; set;}
        DistoSetupConfig SetupConfiguration {get; set;}

        void StartSearch();
        void StopSearch();
        /// <summary>
        /// SetupCompleted is a command, while IsSetupCompleted only queries the state.
        /// </summary>
        void SetupCompleted();

        void SetupCreate();
        bool IsSetupCompleted();
        /// <summary>
        /// Both ways of creating a setup take the device azimuth as a double. One anchors the setup
        /// on a known point, the other on a GNSS position.
        /// </summary>
        void CreateSetupOnKnownPoint(IPoint KnownPoint, double dAziOfZeno);
        void CreateSetupOnGPSPosition(IGNSSPosition ZenoPosition, double dAziOfZeno);
        
    }

    /// <summary>
    /// This is the event counterpart of ISurveyEngineDisto, with its own fixed COM Guid.
    /// </summary>
    [Guid("89C915CA-30F0-4B16-8F04-D697D4E0125D"), ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    /// <summary>
    /// SurveyEngine DISTO: this SurveyEngine computes angles, distances and CogoPoints of laser distance measurements done with a
    /// ALRINOR DISTO. The DISTO uses Bluetooth to connect to the Zeno device; internally it connects through a serial port.
    /// </summary>
    public interface ISurveyEngineDistoEvents
    {
        /// <summary>
        /// The delegate types for these events are declared on SurveyEngineDistoEvents.
        /// </summary>
        event SurveyEngineDistoEvents.OnSearchCompletedEventHandler         OnSearchCompleted;
        event SurveyEngineDistoEvents.OnNewDeviceFoundEventHandler          OnNewDeviceFound;
        event SurveyEngineDistoEvents.OnSetupCompletedEventHandler          OnSetupCompleted;
        event SurveyEngineDistoEvents.OnSetupCreateEventHandler             OnCreatingNewSetup;
        event SurveyEngineDistoEvents.OnPointMeasuredEventHandler           OnPointMeasured;
    }


    /// <summary>
    /// This UI interface extends ISurveyEngineUI and keeps its own fixed COM Guid.
    /// </summary>
    [Guid("0C884187-40F9-48e4-A573-5338753265AC"), ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    /// <summary>
    /// SurveyEngine DISTO: this SurveyEngine computes angles, distances and CogoPoints of laser distance measurements done with a
    /// ALRINOR DISTO. The DISTO uses Bluetooth to connect to the Zeno device; internally it connects through a serial port.
    /// </summary>
    public interface ISurveyEngineDistoUI : ISurveyEngineUI
    {
        /// <summary>
        /// Each UI call takes a native window handle as IntPtr from the caller.
        /// </summary>
        void ActivateDevice(IntPtr hwnd);
        void ShowSetupWizard(IntPtr hwnd);
        void ShowSetupInfoDialog(IntPtr hwnd);
    }
}
