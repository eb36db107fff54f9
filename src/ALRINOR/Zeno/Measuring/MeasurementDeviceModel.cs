using System;
using System.Text;
using System.Runtime.Serialization;
using log4net;

namespace ALRINOR.Zeno.Measuring
{
    /// <summary>
    /// Uses the same key pairing as the constructor. Capabilities is written as its runtime object,
    /// so that object must be serializable too.
    /// </summary>
    [Serializable]
    internal class MeasurementDeviceModel 
        : IMeasurementDeviceModel, ISerializable
    {
        // default ctor
        public MeasurementDeviceModel()
        {
        }

        // ctor required by ISerializable
        protected MeasurementDeviceModel(SerializationInfo info, StreamingContext context)
        {
            Name = info.GetString("Name");
            Description = info.GetString("Description");
            Manufacturer = info.GetString("Manufacturer");
            // Null when the stored value is not an IMeasurementDeviceCapabilities.
            Capabilities = info.GetValue("Capabilities", typeof(IMeasurementDeviceCapabilities)) as IMeasurementDeviceCapabilities;
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Name", Name);
            info.AddValue("Description", Description);
            info.AddValue("Manufacturer", Manufacturer);
            info.AddValue("Capabilities", Capabilities);
        }

        /// <summary>
        /// Device description, for example 'ATR with LED and Guide Light, EDM IR+R 3000m, GSI'
        /// </summary>
        public string Description { get; set; }
       
        /// <summary>
        /// Manufacturer of the device
        /// </summary>
        public string Manufacturer { get; set; }

        /// <summary>
        /// Device model name, for example 'TPS800'
        /// </summary>
        public string Name { get; set; }
    
        public IMeasurementDeviceCapabilities Capabilities { get; set; }

    }

}
