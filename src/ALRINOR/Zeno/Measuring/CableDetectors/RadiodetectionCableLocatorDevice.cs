/*
 * Turns a Radiodetection cable locator's Bluetooth byte stream into named readings for the
 * measurement framework. The constructor builds the device model by reflecting over three frame
 * classes, with one reading category per frame format. Connect opens an incoming Bluetooth port.
 * When the device is not yet bonded, it also starts a background bonding attempt. It then attaches
 * handlers that pass each received byte to ProcessReading. ProcessReading collects bytes until a
 * newline, parses the frame, pairs its attributed properties with the model's definitions,
 * converts depth values and raises OnValuesChanged; GetValue and GetValues then read the stored
 * dictionary.
 */
using log4net;
using ALRINOR.Zeno.Devices;
using ALRINOR.Zeno.Ports;
using ALRINOR.Zeno.SurveyDevices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace ALRINOR.Zeno.Measuring.CableDetectors
{
    [Serializable]
    public class RadiodetectionCableLocatorDevice :
        IMeasurementDevice, IMeasurementDeviceEvents, ISerializable
    {
        private const string DEFAULT_NAME = "RD Cable Locator";

        /// <summary>
        /// Set by the port's OnConnected handler or by the bonding task and cleared by Disconnect;
        /// IsConnected reports it.
        /// </summary>
        private bool m_bConnected = false;

        /// <summary>
        /// The incoming port used for data. Connect may replace it with a new object, which is why
        /// m_HandlersPort is tracked separately.
        /// </summary>
        private BluetoothPort m_btPort = null;
        // The port that the DataReceived, OnConnected and OnDisconnected handlers are attached to.
        private BluetoothPort m_HandlersPort = null;
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Readings of the most recent frame, keyed by friendly name. It is null until the first
        /// complete frame or after ClearValues, and a fresh dictionary replaces it at the start of
        /// every frame.
        /// </summary>
        private Dictionary<string, IReading> m_CurrentValues = null;
        private IMeasurementDeviceModel m_Model;
        private string m_strName = DEFAULT_NAME;

        /// <summary>
        /// Holds the bytes of the frame being received, one char per byte, until a newline
        /// completes it.
        /// </summary>
        private List<char> m_InputBuffer = new List<char>();

        // Constructor
        public RadiodetectionCableLocatorDevice(string name = DEFAULT_NAME)
        {
            // Each of the three queries turns every property carrying ReadingDefinitionAttribute
            // into a definition named by its friendly name. This includes properties inherited
            // from RadioDetectionCommandBase, such as Marker Type. UsedAsAttribute is true only
            // when a measurement type is set, as on F1 and Dv.
            try
            {
                // Initialize Model
                var capabilities1ReadingDef = typeof(RadioDetectionCommandFormat1Version1).GetProperties()
                                             .Where(prop => System.Attribute.IsDefined(prop, typeof(ReadingDefinitionAttribute)))
                                             .Select(x => x.GetCustomAttribute<ReadingDefinitionAttribute>())
                                             .Select(x => new MeasurementReadingDefinition
                                             {
                                                 Name = x.FriendlyName,
                                                 AliasName = x.FriendlyName,
                                                 MeasurementType = x.PropertyMeasurementType,
                                                 MeasurementUnit = x.PropertyMeasurementUnit,
                                                 UsedAsAttribute = x.PropertyMeasurementType != default(MeasurementType) ? true : false,
                                                 UsedAsMeasurement = x.PropertyUsedAsMeasurement,
                                             }).ToList();

                var capabilities2ReadingDef = typeof(RadioDetectionCommandFormat2Version3).GetProperties()
                                             .Where(prop => System.Attribute.IsDefined(prop, typeof(ReadingDefinitionAttribute)))
                                             .Select(x => x.GetCustomAttribute<ReadingDefinitionAttribute>())
                                             .Select(x => new MeasurementReadingDefinition
                                             {
                                                 Name = x.FriendlyName,
                                                 AliasName = x.FriendlyName,
                                                 MeasurementType = x.PropertyMeasurementType,
                                                 MeasurementUnit = x.PropertyMeasurementUnit,
                                                 UsedAsAttribute = x.PropertyMeasurementType != default(MeasurementType) ? true : false,
                                                 UsedAsMeasurement = x.PropertyUsedAsMeasurement,
                                             }).ToList();

                var capabilities3ReadingDef = typeof(RadioDetectionCommandFormat3Version2).GetProperties()
                                             .Where(prop => System.Attribute.IsDefined(prop, typeof(ReadingDefinitionAttribute)))
                                             .Select(x => x.GetCustomAttribute<ReadingDefinitionAttribute>())
                                             .Select(x => new MeasurementReadingDefinition
                                             {
                                                 Name = x.FriendlyName,
                                                 AliasName = x.FriendlyName,
                                                 MeasurementType = x.PropertyMeasurementType,
                                                 MeasurementUnit = x.PropertyMeasurementUnit,
                                                 UsedAsAttribute = x.PropertyMeasurementType != default(MeasurementType) ? true : false,
                                                 UsedAsMeasurement = x.PropertyUsedAsMeasurement,
                                             }).ToList();

                // Readings are not polled; they arrive whenever the locator sends a frame, so no
                // streaming interval is set.
                var capabilities = new MeasurementDeviceCapabilities()
                {
                    StreamingInterval = Double.NaN,
                    TriggeringCapability = MeasurementTriggeringCapability.Automatically,
                    SupportedValues = new List<IReadingDefinition>(),
                    SupportedCategories = new List<IReadingCategory>
                    {
                        new MeasurementReadingCategory
                        {
                            // ProcessReading picks categories by position, so this order (ASCII 1,
                            // 2, 3) must stay aligned with the frame types it checks.
                            Name = Strings.MessageFormatRD8000 + " (ASCII 1)",
                            SupportedValues = new List<IReadingDefinition>(capabilities1ReadingDef)
                        },
                        new MeasurementReadingCategory
                        {
                            Name = Strings.MessageFormatRD8000 + " (ASCII 2)",
                            SupportedValues = new List<IReadingDefinition>(capabilities2ReadingDef)
                        },
                        new MeasurementReadingCategory
                        {
                            Name = Strings.MessageFormatRD8000 + " (ASCII 3)",
                            SupportedValues = new List<IReadingDefinition>(capabilities3ReadingDef)
                        },
                    }
                };

                // The name argument becomes the model's Name only; the device's own Name stays
                // DEFAULT_NAME until the setter is used.
                m_Model = new CableLocatorDeviceModel
                {
                    Name = name,
                    Description = DEFAULT_NAME,
                    Manufacturer = "Radiodetection Ltd",
                    Capabilities = capabilities
                };
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        // Serialization
        protected RadiodetectionCableLocatorDevice(SerializationInfo info, StreamingContext context)
        {
            // Entries are matched by name, so a missing entry leaves its field at its initializer
            // or null, and an empty or null stored name falls back to DEFAULT_NAME. m_HandlersPort
            // stays null, so the first Connect attaches handlers to the restored port.
            foreach (SerializationEntry myEntry in info)
            {
                if (myEntry.Name == "Name")
                {
                    m_strName = info.GetString("Name");
                    if (string.IsNullOrEmpty(m_strName))
                    {
                        m_strName = DEFAULT_NAME;
                    }
                }
                else if (myEntry.Name == "Port")
                {
                    m_btPort = myEntry.Value as BluetoothPort;
                }
                else if (myEntry.Name == "Model")
                {
                    m_Model = myEntry.Value as IMeasurementDeviceModel;
                }
            }
        }

        #region IMeasurementDeviceEvents

        public event MeasurementDeviceEvents.OnConnectedHandler OnConnected;

        /// <summary>
        /// Each Invoke helper checks for subscribers and logs, rather than propagates, an exception
        /// thrown by a handler, so the caller's flow continues.
        /// </summary>
        private void InvokeOnConnected()
        {
            try
            {
                if (OnConnected != null)
                {
                    OnConnected();
                }
            }
            catch (Exception x)
            {
                log.Error(x);
            }
        }

        public event MeasurementDeviceEvents.OnDisconnectedHandler OnDisconnected;

        private void InvokeOnDisconnected()
        {
            try
            {
                if (OnDisconnected != null)
                {
                    OnDisconnected();
                }
            }
            catch (Exception x)
            {
                log.Error(x);
            }
        }

        public event MeasurementDeviceEvents.OnValueChangedHandler OnValueChanged;

        private void InvokeOnValueChanged(IReadingDefinition oldValue, IReadingDefinition newValue)
        {
            try
            {
                if (OnValueChanged != null)
                {
                    OnValueChanged(oldValue, newValue);
                }
            }
            catch (Exception x)
            {
                log.Error(x);
            }
        }

        public event MeasurementDeviceEvents.OnValuesChangedHandler OnValuesChanged;

        private void InvokeOnValuesChanged()
        {
            try
            {
                if (OnValuesChanged != null)
                {
                    OnValuesChanged();
                }
            }
            catch (Exception x)
            {
                log.Error(x);
            }
        }

        #endregion IMeasurementDeviceEvents

        // Received data can be split in parts by the RfDev, not necessary at the start of a frame.
        private void ProcessReading(int chr)
        {
            // Frames may arrive split across several DataReceived events, so bytes accumulate here
            // and only a '\n' triggers parsing. The finally block empties the buffer whether
            // parsing succeeded or not, so a bad frame is dropped and the next one starts clean.
            m_InputBuffer.Add((char)chr);

            // The string keeps the trailing newline and is passed to the parser as is.
            string line = string.Concat(m_InputBuffer);

            if (m_InputBuffer.Last() == '\n')
            {
                // A fresh dictionary is installed before parsing, so a frame that fails to parse
                // leaves GetValues returning an empty list instead of the previous readings.
                // OnValuesChanged is raised directly here, so a handler's exception lands in the
                // outer catch and is logged.
                try
                {
                    // read values
                    m_CurrentValues = new Dictionary<string, IReading>();

                    // Deserialize string to the correct class
                    RadioDetectionCommandBase res = DeserializeReceivedData(line);

                    // Get Reading Definitions from Model
                    var capabilities = new List<IReadingDefinition>();
                    // When the model comes from the constructor, its top-level SupportedValues
                    // list is empty. In that case the candidates come only from the category
                    // matching the parsed frame type.
                    foreach (IReadingDefinition item in Model.Capabilities.SupportedValues)
                    {
                        capabilities.Add(item);
                    }
                    // Category indexes 0, 1 and 2 correspond to ASCII 1, 2 and 3 as built in the
                    // constructor; a frame of any other type adds no category definitions.
                    if (res is RadioDetectionCommandFormat1Version1)
                    {
                        foreach (IReadingDefinition item in Model.Capabilities.SupportedCategories.ElementAt(0).SupportedValues)
                        {
                            capabilities.Add(item);
                        }
                    }
                    else if (res is RadioDetectionCommandFormat2Version3)
                    {
                        foreach (IReadingDefinition item in Model.Capabilities.SupportedCategories.ElementAt(1).SupportedValues)
                        {
                            capabilities.Add(item);
                        }
                    }
                    else if(res is RadioDetectionCommandFormat3Version2)
                    {
                        foreach (IReadingDefinition item in Model.Capabilities.SupportedCategories.ElementAt(2).SupportedValues)
                        {
                            capabilities.Add(item);
                        }
                    }

                    // Pair properties with MeasurementReadingDefinition
                    foreach (System.Reflection.PropertyInfo prop in res.GetType().GetProperties())
                    {
                        // Each readable attributed property becomes one reading. First throws when
                        // no definition has its friendly name, ToString throws on a null value,
                        // and Add throws on a duplicate name. In each of these cases the empty
                        // catch skips just that property.
                        if (prop.CanRead)
                        {
                            try
                            {
                                var propertyAttributes = prop.GetCustomAttribute<ReadingDefinitionAttribute>();

                                if (propertyAttributes != null)
                                {
                                    var capability = capabilities.First(v => v.Name == propertyAttributes.FriendlyName);
                                    // Every value is stored as its ToString text in the current
                                    // culture; for example, a float 1.25 becomes "1.25" where the
                                    // decimal separator is a point. Only depth readings are turned
                                    // back into numbers below.
                                    var prop_value = prop.GetValue(res).ToString();

                                    // Create MeasurementReading object, only if the value exists
                                    m_CurrentValues.Add(propertyAttributes.FriendlyName, new MeasurementReading
                                    {
                                        Definition = capability,
                                        TimeStamp = DateTime.UtcNow,
                                        Value = prop_value
                                    });
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }

                    // Convert to the right unit
                    string unit = "m"; // Default

                    // Only ASCII 2 and 3 frames carry a depth unit in Du; ASCII 1 frames keep the
                    // default "m".
                    if (res.GetType() == typeof(RadioDetectionCommandFormat2Version3))
                    {
                        unit = ((RadioDetectionCommandFormat2Version3)res).Du;
                    }
                    else if (res.GetType() == typeof(RadioDetectionCommandFormat3Version2))
                    {
                        unit = ((RadioDetectionCommandFormat3Version2)res).Du;
                    }

                    MeasurementUnit unit_radio_detection = MeasurementUnit.Meters; // Default
                    // Only "cm" and "inches" are recognised; any other text, including "m", is
                    // treated as metres.
                    switch (unit)
                    {
                        case "cm":
                            unit_radio_detection = MeasurementUnit.Centimeters;
                            break;

                        case "inches":
                            unit_radio_detection = MeasurementUnit.Inches;
                            break;
                    }

                    // Depth readings are parsed back to double and converted from the frame's unit
                    // to the unit in the reading definition, which is meters for F1 and Dv. For
                    // example, Du "cm" with Dv 150 gives the text "150", which is parsed to 150
                    // and converted from centimetres to meters. Text that does not parse becomes
                    // NaN before conversion.
                    foreach (KeyValuePair<string, IReading> entry in m_CurrentValues)
                    {
                        if (entry.Value.Definition.MeasurementType == MeasurementType.Depth)
                        {
                            double doubleValue;
                            if (!double.TryParse((string)entry.Value.Value, out doubleValue))
                            {
                                doubleValue = Double.NaN;
                            }

                            ((MeasurementReading)entry.Value).Value = Devices.Utilities.ConvertValue(doubleValue, unit_radio_detection, entry.Value.Definition.MeasurementUnit);
                        }
                    }

                    // send event
                    OnValuesChanged?.Invoke();
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
                finally
                {
                    // Reset input buffer
                    m_InputBuffer = new List<char>();
                }
            }
        }

        // Deserialize input string to one of the possible classes that exist.
        private RadioDetectionCommandBase DeserializeReceivedData(string data)
        {
            // Chooses the frame class from the split fields; any exception it throws propagates to
            // the catch in ProcessReading.
            return RadioDetectionCommandBase.GenerateAppropriateObject(data);
        }

        /// <summary>
        /// Stores the three values that the serialization constructor reads back by the same names;
        /// the buffer, readings and connection state are not saved.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Name", m_strName);
            info.AddValue("Port", m_btPort);
            info.AddValue("Model", m_Model);
        }

        public string Name
        {
            get
            {
                return m_strName;
            }

            set
            {
                m_strName = value;
            }
        }

        public IVirtualPort Port
        {
            get
            {
                return m_btPort;
            }
            set
            {
                // The cast throws InvalidCastException for any port that is not a BluetoothPort.
                m_btPort = (BluetoothPort)value;
            }
        }

        public IMeasurementDeviceModel Model
        {
            get
            {
                return m_Model;
            }
        }

        public IMeasurementDeviceDriver Driver
        {
            get
            {
                // Every device shares the driver singleton and its measurement system.
                return RadiodetectionCableLocatorDeviceDriver.Instance;
            }
        }

        public IMeasurementSystem MeasurementSystem
        {
            get
            {
                return RadiodetectionCableLocatorDeviceDriver.Instance.MeasurementSystem;
            }
        }

        public void Connect()
        {
            try
            {
                // A port that is not incoming is replaced with an incoming one at the same
                // address. The replacement is a new object, so handlers are attached to it below.
                if (m_btPort == null || m_btPort.ConnectionType != BluetoothConnectionType.Incoming)
                {
                    m_btPort = new BluetoothPort(m_btPort.Address, -1, BluetoothConnectionType.Incoming);
                }

                if (!m_btPort.IsBonded())
                {
                    // When the locator is not bonded, a background task opens a temporary outgoing
                    // connection to trigger bonding. Open may fail even though bonding happened,
                    // so success is judged by IsBonded afterwards, and on success the device is
                    // reported connected. The task runs alongside the Open of the incoming port
                    // below, and Connect does not wait for it.
                    Task pairTask = new Task(() =>
                    {
                        var btPort = new BluetoothPort(m_btPort.Address, -1, BluetoothConnectionType.Outgoing);
                        try
                        {
                            btPort.Open();
                            // when performing HandShake that means device and tablet are bonded
                        }
                        catch (Exception)
                        {
                            // OK, catching exception here
                            // Open had connected to device without bonding it
                        }
                        finally
                        {
                            if (btPort.IsBonded())
                            {
                                m_bConnected = true;
                                InvokeOnConnected();
                            }
                            btPort.Close();
                        }
                    });
                    pairTask.Start();
                }

                m_btPort.Open();

                // Handlers are attached only once per port object, so reconnecting on the same
                // port does not add them again.
                if (m_HandlersPort != m_btPort)
                {
                    // Each DataReceived event reads one byte and hands it to ProcessReading; a
                    // read error is logged and ends that event.
                    m_btPort.DataReceived += (sender, e) =>
                    {
                        try
                        {
                            // Read data from the port
                            int chr = m_btPort.ReadByte();

                            ProcessReading(chr);
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex);
                            return;
                        }
                    };

                    // Raises OnConnected only on the change from disconnected to connected.
                    // Repeated port notifications, or a connection already reported by the bonding
                    // task, therefore do not raise it twice.
                    m_btPort.OnConnected += (string strName, string strAddress) =>
                    {
                        if (m_bConnected == false)
                        {
                            m_bConnected = true;
                            InvokeOnConnected();
                        }
                    };

                    // A disconnect reported by the port changes nothing here; m_bConnected goes
                    // false only through Disconnect.
                    m_btPort.OnDisconnected += (string strName, string strAddress) =>
                    {
                        // Not yet informed.
                    };

                    m_HandlersPort = m_btPort;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
                // The error is logged and rethrown, so the caller sees the connection failure.
                throw;
            }
        }

        public void Disconnect()
        {
            try
            {
                // If Close throws, the exception is logged and swallowed; m_bConnected stays as it
                // was and OnDisconnected is not raised.
                m_btPort.Close();
                m_bConnected = false;
                InvokeOnDisconnected();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        public bool IsConnected()
        {
            return m_bConnected;
        }

        public void ClearValues()
        {
            // Afterwards GetValue and GetValues return null until the next complete frame.
            m_CurrentValues = null;
        }

        public IReading GetValue(string Name)
        {
            try
            {
                if (m_CurrentValues == null)
                {
                    return null;
                }
                // A name not in the current frame throws KeyNotFoundException, which is logged,
                // and null is returned.
                return m_CurrentValues[Name];
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
                return null;
            }
        }

        public IEnumerable<IReading> GetValues()
        {
            IEnumerable<IReading> readings = null;
            try
            {
                if (m_CurrentValues == null)
                {
                    return null;
                }
                // Copies the current readings into a list, so the result does not follow later
                // frames. The method returns null only when there is no reading dictionary.
                readings = m_CurrentValues.Keys.Select(GetValue).Where(v => v != null).ToList();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return readings;
        }
    }
}
