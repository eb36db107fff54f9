using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.Measuring
{
    /// <summary>
    /// Values are looked up by name, for example "EDM.HorizontalAngle".
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("BEDE2779-C3E9-4388-AEAF-3DBB52EB8349")]
    public interface IMeasurementDevice
    {
        string Name { get; set; }

        // a measurement device use a virtual port to communicate with the instrument
        ALRINOR.Zeno.Ports.IVirtualPort Port { get; set; }

        IMeasurementDeviceModel Model { get; }

        // specifies which driver created this device
        IMeasurementDeviceDriver Driver { get; }

        IMeasurementSystem MeasurementSystem { get; }

        void Connect();

        void Disconnect();

        bool IsConnected();

        // clears all values
        void ClearValues();

        // return Value for the measurement "Value" name is eg "EDM.HorizontalAngle"
        IReading GetValue(string Name);

        // returns all values in an array
        IEnumerable<IReading> GetValues();
    }
}
