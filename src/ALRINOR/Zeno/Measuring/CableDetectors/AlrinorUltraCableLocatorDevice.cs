/*
 * Turns a Bluetooth cable locator's text stream into readings for the measurement framework. The
 * constructor declares the reading definitions. Connect opens an outgoing BluetoothPort and wires
 * its events once per port instance. Each DataReceived event reads one byte into ProcessReading,
 * which buffers characters until a newline and verifies the sentence's XOR checksum. It then
 * replaces m_CurrentValues with one reading per known comma-separated field and raises
 * OnValuesChanged. GetValue and GetValues read that shared dictionary, ClearValues empties it, and
 * serialization keeps only the name, port and model.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using ALRINOR.SystemUtilities;
using ALRINOR.Zeno.Devices;
using ALRINOR.Zeno.Ports;
using log4net;

namespace ALRINOR.Zeno.Measuring.CableDetectors
{
    /// <summary>
    /// Serialized through ISerializable: GetObjectData writes Name, Port and Model, and the
    /// protected constructor reads them back. Connection state, buffered input and current readings
    /// are not stored, so a restored device starts disconnected with no values.
    /// </summary>
    [Serializable]
    public class AlrinorUltraCableLocatorDevice : ISerializable, IMeasurementDevice, IMeasurementDeviceEvents
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private const string DEFAULT_NAME = "Alrinor Ultra Cable Locator";

        /// <summary>
        /// Set by the port's connect and disconnect callbacks and by Disconnect; IsConnected
        /// reports this flag without querying the port.
        /// </summary>
        private bool m_bConnected;
        private BluetoothPort m_btPort;
        /// <summary>
        /// The port instance that already carries this device's handlers; Connect compares against
        /// it so the same port object is never subscribed twice.
        /// </summary>
        private BluetoothPort m_SubscribedPort;
        /// <summary>
        /// Keyed by definition Name, not AliasName. Null until the first accepted sentence and
        /// again after ClearValues; each accepted sentence swaps in a new dictionary.
        /// </summary>
        private Dictionary<string, IReading> m_CurrentValues;
        private IMeasurementDeviceModel m_Model;

        private string m_strName = DEFAULT_NAME;

        /// <summary>
        /// Characters of the sentence being received; ProcessReading appends one per byte and
        /// replaces the list after every newline, whatever the parse outcome.
        /// </summary>
        private List<char> m_InputBuffer = new List<char>();

        public AlrinorUltraCableLocatorDevice(string name = DEFAULT_NAME)
        {
            // Both branches yield the argument itself, so whatever the caller passes, including
            // null, becomes the name; DEFAULT_NAME applies when the parameter is omitted.
            m_strName = name != DEFAULT_NAME ? name : DEFAULT_NAME;

            // A NaN streaming interval with automatic triggering describes a device that pushes
            // sentences on its own rather than being polled. The definitions follow field
            // positions 1 to 8 in ProcessReading, though lookups there go by Name, not by list
            // order.
            IMeasurementDeviceCapabilities capabilities = new MeasurementDeviceCapabilities
            {
                    StreamingInterval = Double.NaN,
                    TriggeringCapability = MeasurementTriggeringCapability.Automatically,
                    SupportedValues = new List<IReadingDefinition>
                    {
                            new MeasurementReadingDefinition
                            {
                                    // Depth is the only definition with a physical type and unit,
                                    // and the only one used as attribute and measurement;
                                    // ProcessReading converts the raw value into this
                                    // MeasurementUnit.
                                    Name = "Depth",
                                    AliasName = "Depth",
                                    MeasurementType = MeasurementType.Length,
                                    MeasurementUnit = MeasurementUnit.Meters,
                                    UsedAsAttribute = true,
                                    UsedAsMeasurement = true
                            },
                            new MeasurementReadingDefinition
                            {
                                    Name = "Current",
                                    AliasName = "Current",
                                    MeasurementType = MeasurementType.Unknown,
                                    MeasurementUnit = MeasurementUnit.Unknown,
                                    UsedAsAttribute = false,
                                    UsedAsMeasurement = false
                            },
                            new MeasurementReadingDefinition
                            {
                                    Name = "Frequency",
                                    AliasName = "Frequency",
                                    MeasurementType = MeasurementType.Unknown,
                                    MeasurementUnit = MeasurementUnit.Unknown,
                                    UsedAsAttribute = false,
                                    UsedAsMeasurement = false
                            },
                            new MeasurementReadingDefinition
                            {
                                    Name = "Gain",
                                    AliasName = "Gain",
                                    MeasurementType = MeasurementType.Unknown,
                                    MeasurementUnit = MeasurementUnit.Unknown,
                                    UsedAsAttribute = false,
                                    UsedAsMeasurement = false
                            },
                            new MeasurementReadingDefinition
                            {
                                    Name = "SignalStrength",
                                    AliasName = "Signal",
                                    MeasurementType = MeasurementType.Unknown,
                                    MeasurementUnit = MeasurementUnit.Unknown,
                                    UsedAsAttribute = false,
                                    UsedAsMeasurement = false
                            },
                            new MeasurementReadingDefinition
                            {
                                    Name = "Mode",
                                    AliasName = "Mode",
                                    MeasurementType = MeasurementType.Unknown,
                                    MeasurementUnit = MeasurementUnit.Unknown,
                                    UsedAsAttribute = false,
                                    UsedAsMeasurement = false
                            },
                            new MeasurementReadingDefinition
                            {
                                    Name = "AntennaMode",
                                    AliasName = "AntMode",
                                    MeasurementType = MeasurementType.Unknown,
                                    MeasurementUnit = MeasurementUnit.Unknown,
                                    UsedAsAttribute = false,
                                    UsedAsMeasurement = false
                            },
                            new MeasurementReadingDefinition
                            {
                                    Name = "CurrentDirection",
                                    AliasName = "Direction",
                                    MeasurementType = MeasurementType.Unknown,
                                    MeasurementUnit = MeasurementUnit.Unknown,
                                    UsedAsAttribute = false,
                                    UsedAsMeasurement = false
                            }
                    }
            };

            // ProcessReading looks up every definition through Model.Capabilities, so each Name
            // used there must appear exactly once in the list above or Single throws.
            m_Model = new CableLocatorDeviceModel
            {
                    Name = m_strName,
                    Description = "Alrinor Ultra",
                    Manufacturer = "Alrinor Geosystems",
                    Capabilities = capabilities
            };
        }

        /// <summary>
        /// Field initializers still run for this constructor, so a missing Name entry leaves
        /// DEFAULT_NAME, while missing Port or Model entries leave those fields null. Entries with
        /// other names are ignored.
        /// </summary>
        protected AlrinorUltraCableLocatorDevice(SerializationInfo info, StreamingContext context)
        {
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                SerializationEntry entry = enumerator.Current;
                if (entry.Name == "Name")
                {
                    m_strName = info.GetString("Name");
                    // A null or empty stored name falls back to DEFAULT_NAME here, unlike in the
                    // public constructor.
                    if (String.IsNullOrEmpty(m_strName))
                    {
                        m_strName = DEFAULT_NAME;
                    }
                }
                else if (entry.Name == "Port")
                {
                    // The 'as' cast gives null instead of throwing when the stored value is of
                    // another type; the same holds for Model below.
                    m_btPort = entry.Value as BluetoothPort;
                }
                else if (entry.Name == "Model")
                {
                    m_Model = entry.Value as IMeasurementDeviceModel;
                }
            }
        }

        /// <summary>
        /// Each Invoke wrapper logs a subscriber's exception instead of propagating it, so a
        /// failing handler cannot abort parsing or connection handling. Handlers after the failing
        /// one in the delegate list are not called for that event.
        /// </summary>
        private void InvokeOnConnected()
        {
            try
            {
                OnConnected?.Invoke();
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        private void InvokeOnDisconnected()
        {
            try
            {
                OnDisconnected?.Invoke();
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        private void InvokeOnValueChanged(IReadingDefinition oldValue, IReadingDefinition newValue)
        {
            try
            {
                OnValueChanged?.Invoke(oldValue, newValue);
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        private void InvokeOnValuesChanged()
        {
            try
            {
                OnValuesChanged?.Invoke();
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        /// <summary>
        /// Called once per received byte, and does nothing until a '\n' arrives. The whole buffer
        /// is then taken as one sentence: a leading character, comma-separated fields, '*', and two
        /// hex digits. Any failure is logged and loses only that sentence, because finally resets
        /// the buffer.
        /// </summary>
        private void ProcessReading(int chr)
        {
            m_InputBuffer.Add((char)chr);

            if (m_InputBuffer.Last() == '\n')
            {
                try
                {
                    // CR and LF are stripped, so the checksum part is compared without line
                    // endings.
                    String data = new string(m_InputBuffer.ToArray()).Replace("\r", "").Replace("\n", "");

                    log.Debug(String.Format("{0} (T: {1})", data, System.Threading.Thread.CurrentThread.ManagedThreadId));

                    // Lines without this tag are dropped; the return still passes through finally,
                    // so the buffer is cleared.
                    if (!data.Contains("UGLDP"))
                    {
                        return;
                    }

                    // RemoveEmptyEntries means a sentence with nothing after '*' yields one part,
                    // and reading dataParts[1] then throws into the catch.
                    string[] dataParts = data.Split(new[] { '*' }, StringSplitOptions.RemoveEmptyEntries);
                    log.Debug(String.Format("Parts: {0}, {1}, {2}", dataParts.Length, dataParts.FirstOrDefault(), dataParts.LastOrDefault()));

                    // Drops the first character before checksumming, so for a sentence "$AB*03"
                    // the checksummed text is "AB".
                    var prefixed = dataParts[0].Substring(1);
                    // For "AB", 0x41 ^ 0x42 = 0x03, giving "03". The comparison below is ordinal
                    // and case-sensitive, so the received digits must be uppercase to match.
                    var checksum = Xor(prefixed);

                    if (checksum != dataParts[1])
                    {
                        // Thrown only to reach the catch below, which logs it; callers of
                        // ProcessReading never see it.
                        throw new FormatException(String.Format("Checksum error: [{0}] != [{1}]", checksum, dataParts[1]));
                    }

                    // Index 0 of this split is the field holding the tag. Indices 1 to 8 become
                    // readings, and index 0 and any extra fields fall to default.
                    dataParts = prefixed.Split(',');
                    // Replaces the previous readings as soon as the checksum passes, so the last
                    // sentence's values are gone even if a later field throws. Fields absent from
                    // a short sentence are simply missing from the dictionary.
                    m_CurrentValues = new Dictionary<string, IReading>();

                    for (int i = 0; i < dataParts.Length; i++)
                    {
                        IReading reading;
                        switch (i)
                        {
                            case 1:
                            {
                                // TryParse uses the invariant culture, so a decimal point in the
                                // device text is read the same on handhelds set to a comma-decimal
                                // locale. An empty or non-numeric field becomes NaN instead of
                                // failing the whole sentence.
                                if (!Double.TryParse(dataParts[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var val))
                                {
                                    val = Double.NaN;
                                }

                                // The raw depth is treated as millimetres and converted to the
                                // Depth definition's unit, metres; a NaN from a failed parse is
                                // passed to the conversion unchanged.
                                var def = Model.Capabilities.SupportedValues.Single(v => v.Name == "Depth");
                                val = ALRINOR.Zeno.Devices.Utilities.ConvertValue(val, MeasurementUnit.Millimeters, def.MeasurementUnit);

                                reading = new MeasurementReading()
                                {
                                        Definition = def,
                                        TimeStamp = DateTime.UtcNow,
                                        Value = val
                                };

                                break;
                            }
                            // Fields 2 to 5 use the same parsing as depth but are stored without
                            // unit conversion.
                            case 2:
                            {
                                if (!Double.TryParse(dataParts[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var val))
                                {
                                    val = Double.NaN;
                                }

                                reading = new MeasurementReading()
                                {
                                        Definition = Model.Capabilities.SupportedValues.Single(v => v.Name == "Current"),
                                        TimeStamp = DateTime.UtcNow,
                                        Value = val
                                };
                                break;
                            }
                            case 3:
                            {
                                if (!Double.TryParse(dataParts[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var val))
                                {
                                    val = Double.NaN;
                                }

                                reading = new MeasurementReading()
                                {
                                        Definition = Model.Capabilities.SupportedValues.Single(v => v.Name == "Frequency"),
                                        TimeStamp = DateTime.UtcNow,
                                        Value = val
                                };
                                break;
                            }
                            case 4:
                            {
                                if (!Double.TryParse(dataParts[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var val))
                                {
                                    val = Double.NaN;
                                }

                                reading = new MeasurementReading()
                                {
                                        Definition = Model.Capabilities.SupportedValues.Single(v => v.Name == "Gain"),
                                        TimeStamp = DateTime.UtcNow,
                                        Value = val
                                };
                                break;
                            }
                            case 5:
                            {
                                if (!Double.TryParse(dataParts[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var val))
                                {
                                    val = Double.NaN;
                                }

                                reading = new MeasurementReading()
                                {
                                        Definition = Model.Capabilities.SupportedValues.Single(v => v.Name == "SignalStrength"),
                                        TimeStamp = DateTime.UtcNow,
                                        Value = val
                                };
                                break;
                            }
                            // Fields 6 to 8 keep the raw text, so an empty field becomes an empty
                            // string rather than NaN.
                            case 6:
                            {
                                reading = new MeasurementReading()
                                {
                                        Definition = Model.Capabilities.SupportedValues.Single(v => v.Name == "Mode"),
                                        TimeStamp = DateTime.UtcNow,
                                        Value = dataParts[i]
                                };
                                break;
                            }
                            case 7:
                            {
                                reading = new MeasurementReading()
                                {
                                        Definition = Model.Capabilities.SupportedValues.Single(v => v.Name == "AntennaMode"),
                                        TimeStamp = DateTime.UtcNow,
                                        Value = dataParts[i]
                                };
                                break;
                            }
                            case 8:
                            {
                                reading = new MeasurementReading()
                                {
                                        Definition = Model.Capabilities.SupportedValues.Single(v => v.Name == "CurrentDirection"),
                                        TimeStamp = DateTime.UtcNow,
                                        Value = dataParts[i]
                                };
                                break;
                            }
                            default:
                            {
                                // continue skips the Add below, so index 0 and indices above 8
                                // produce no reading.
                                continue;
                            }
                        }

                        // Each index maps to a distinct definition Name, so Add never meets a
                        // duplicate key within one sentence.
                        m_CurrentValues.Add(reading.Definition.Name, reading);
                    }

                    // Raised once per accepted sentence, after all of its fields are stored;
                    // handlers read the values through GetValue or GetValues.
                    InvokeOnValuesChanged();
                }
                catch (Exception e)
                {
                    log.Error(e);
                }
                finally
                {
                    // Assigns a new list rather than clearing the old one, after success, a
                    // dropped line or an error alike.
                    m_InputBuffer = new List<char>();
                }
            }
        }

        /// <summary>
        /// XORs every character code, seeding with the first and folding in the rest, then formats
        /// the result as two uppercase hex digits. A single character gives its own code, and an
        /// empty string throws from First, which ProcessReading catches.
        /// </summary>
        private string Xor(string input) => (from l in input.Skip(1) select l).Aggregate((int)input.First(), (l, r) => l ^ r).ToString("X2");

        /// <summary>
        /// Only these three values are persisted, and the protected constructor reads them back
        /// under the same names.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Name", m_strName);
            info.AddValue("Port", m_btPort);
            info.AddValue("Model", m_Model);
        }

        public String Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        public IVirtualPort Port
        {
            get { return m_btPort; }
            // The cast throws InvalidCastException for any IVirtualPort that is not a
            // BluetoothPort.
            set { m_btPort = (BluetoothPort)value; }
        }

        public IMeasurementDeviceModel Model
        {
            get { return m_Model; }
        }

        public IMeasurementDeviceDriver Driver
        {
            // Every device shares the driver singleton, so MeasurementSystem is whatever the
            // driver's Init last stored.
            get { return AlrinorUltraCableLocatorDeviceDriver.Instance; }
        }

        public IMeasurementSystem MeasurementSystem
        {
            get { return AlrinorUltraCableLocatorDeviceDriver.Instance.MeasurementSystem; }
        }

        /// <summary>
        /// Uses the existing port's Address; a port that is not outgoing is replaced by a new
        /// outgoing port to the same address before opening. Errors are logged and rethrown to the
        /// caller.
        /// </summary>
        public void Connect()
        {
            try
            {
                if (m_btPort == null || m_btPort.ConnectionType != BluetoothConnectionType.Outgoing)
                {
                    m_btPort = new BluetoothPort(m_btPort.Address, -1, BluetoothConnectionType.Outgoing);
                }

                m_btPort.Open();

                // Handlers are attached once per port instance.
                if (m_SubscribedPort != m_btPort)
                {
                    m_SubscribedPort = m_btPort;

                    // The handler reads a single byte per event and feeds it to ProcessReading, so
                    // one character is handled per call. It reads m_btPort when it fires, and read
                    // or parse errors are logged without stopping later events.
                    m_btPort.DataReceived += (sender, e) =>
                            {
                                try
                                {
                                    var chr = m_btPort.ReadByte();
                                    ProcessReading(chr);
                                }
                                catch (Exception exception)
                                {
                                    log.Error(exception);
                                }
                            };

                    // Connection reports from the port are not filtered by address, unlike
                    // disconnection below.
                    m_btPort.OnConnected += ((name, address) =>
                                             {
                                                 this.m_bConnected = true;
                                                 InvokeOnConnected();
                                             });
                    m_btPort.OnDisconnected += ((name, address) =>
                                                {
                                                    // The port reports the address as text, which is
                                                    // converted to the numeric form of Address so that
                                                    // only this device's disconnection clears the flag.
                                                    if (m_btPort.Address == SysUtil.ConvertBluetoothAddressToLong(address))
                                                    {
                                                        this.m_bConnected = false;
                                                        InvokeOnDisconnected();
                                                    }
                                                });
                }
            }
            catch (Exception e)
            {
                log.Error(e);
                throw;
            }
        }


        /// <summary>
        /// Clears the flag and raises OnDisconnected itself rather than waiting for the port's
        /// callback. If Close throws, the error is logged and rethrown, and the flag keeps its
        /// value.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                m_btPort.Close();
                m_bConnected = false;
                InvokeOnDisconnected();
            }
            catch (Exception e)
            {
                log.Error(e);
                throw;
            }
        }

        public Boolean IsConnected()
        {
            return m_bConnected;
        }

        public void ClearValues()
        {
            // After this, GetValue and GetValues return null until the next accepted sentence.
            m_CurrentValues = null;
        }

        /// <summary>
        /// Name must be a definition Name such as "SignalStrength", not its AliasName. An unknown
        /// name throws KeyNotFoundException inside the try, and the method returns null after
        /// logging.
        /// </summary>
        public IReading GetValue(String Name)
        {
            try
            {
                if (m_CurrentValues == null)
                {
                    return null;
                }

                return m_CurrentValues[Name];
            }
            catch (Exception e)
            {
                log.Error(null, e);
                return null;
            }
        }

        public event MeasurementDeviceEvents.OnConnectedHandler OnConnected;
        public event MeasurementDeviceEvents.OnDisconnectedHandler OnDisconnected;
        public event MeasurementDeviceEvents.OnValueChangedHandler OnValueChanged;
        public event MeasurementDeviceEvents.OnValuesChangedHandler OnValuesChanged;

        /// <summary>
        /// Returns null rather than an empty sequence when nothing is stored. Otherwise it returns
        /// a list copied through GetValue, which later sentences do not change. A failure during
        /// the copy is logged and also yields null.
        /// </summary>
        public IEnumerable<IReading> GetValues()
        {
            IEnumerable<IReading> values = null;
            try
            {
                if (m_CurrentValues == null)
                {
                    return null;
                }

                values = m_CurrentValues.Keys.Select(GetValue).Where(v => v != null).ToList();
            }
            catch (Exception e)
            {
                log.Error(e);
            }

            return values;
        }
    }
}
