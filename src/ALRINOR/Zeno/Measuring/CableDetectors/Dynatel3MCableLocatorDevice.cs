/*
 * Reads records sent by a Dynatel 3M cable locator over a Bluetooth port and exposes their fields
 * as readings. Connect opens the port and attaches a DataReceived handler that feeds each byte to
 * ProcessReading. ProcessReading buffers characters until a record ends with a matching DL trailer
 * line, then parses its field lines into m_CurrentValues and raises OnValuesChanged. GetValue and
 * GetValues read that dictionary until ClearValues or the next record replaces it. Records of
 * header type MR also rewrite the named category in the model's capabilities and save the
 * measurement system, which is reached through the driver. The name, port and model are
 * serialized; the connection state and readings are not.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;

namespace ALRINOR.Zeno.Measuring.CableDetectors
{
    [Serializable]
    public class Dynatel3MCableLocatorDevice : ISerializable, IMeasurementDevice, IMeasurementDeviceEvents
    {
        #region Members
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private const string DEFAULT_NAME = "Dynatel 3M Cable Locator";

        private string m_strName = DEFAULT_NAME;
        /// <summary>
        /// Set by Connect, by the bonding task it may start, and by the port's connect and
        /// disconnect events; IsConnected only reads it.
        /// </summary>
        bool m_bConnected;

        /// <summary>
        /// Set through Port or from serialized data; Connect and Disconnect use it directly, so it
        /// must be set before either is called.
        /// </summary>
        private Ports.BluetoothPort m_btPort;
        // The port that the DataReceived, OnConnected and OnDisconnected handlers are attached to.
        private Ports.BluetoothPort m_HandlersPort;
        /// <summary>
        /// Null until the first complete record is parsed and again after ClearValues; each
        /// complete record replaces it with a new dictionary keyed by the trimmed field names.
        /// </summary>
        private Dictionary<string, IReading> m_CurrentValues;
        /// <summary>
        /// Collects incoming characters until a complete record ends. It is reset after each
        /// complete record, at the end of a line that does not start a record, or when it grows
        /// past 250 characters.
        /// </summary>
        private List<char> m_InputBuffer = new List<char>();

        private IMeasurementDeviceModel m_Model;
        #endregion

        public Dynatel3MCableLocatorDevice(string name = DEFAULT_NAME)
        {
            // Stores name as given, so an explicit null argument gives a null Name.
            m_strName = name != DEFAULT_NAME ? name : DEFAULT_NAME;

            // Default capabilities: no streaming interval and manual triggering. There are eight
            // device-level value definitions, of which only Depth is a distance, in meters, and
            // used as both attribute and measurement. There are two categories, Marker and Splice,
            // whose value lists MR records later rewrite in ProcessReading.
            var defaultCapabilities = new MeasurementDeviceCapabilities()
            {
                StreamingInterval = double.NaN,
                TriggeringCapability = MeasurementTriggeringCapability.Manually,
                SupportedValues = new List<IReadingDefinition>()
                {
                    new MeasurementReadingDefinition
                    {
                        Name = "ID",
                        AliasName = "ID",
                        MeasurementType = MeasurementType.Generic,
                        MeasurementUnit = MeasurementUnit.Generic,
                        UsedAsAttribute = false,
                        UsedAsMeasurement = false,
                    },
                    new MeasurementReadingDefinition
                    {
                        Name = "Company",
                        AliasName = "Company",
                        MeasurementType = MeasurementType.Generic,
                        MeasurementUnit = MeasurementUnit.Generic,
                        UsedAsAttribute = false,
                        UsedAsMeasurement = false,
                    },
                    new MeasurementReadingDefinition()
                    {
                        Name = "Depth",
                        AliasName = "Depth",
                        MeasurementType = MeasurementType.Distance,
                        MeasurementUnit = MeasurementUnit.Meters,
                        UsedAsAttribute = true,
                        UsedAsMeasurement = true,
                    },
                    new MeasurementReadingDefinition()
                    {
                        Name = "Current",
                        AliasName = "Current",
                        MeasurementType = MeasurementType.Generic,
                        MeasurementUnit = MeasurementUnit.Generic,
                        UsedAsAttribute = false,
                        UsedAsMeasurement = false,
                    },
                    new MeasurementReadingDefinition()
                    {
                        Name = "Freq",
                        AliasName = "Frequency",
                        MeasurementType = MeasurementType.Generic,
                        MeasurementUnit = MeasurementUnit.Generic,
                        UsedAsAttribute = false,
                        UsedAsMeasurement = false,
                    },
                    new MeasurementReadingDefinition()
                    {
                        Name = "Seq#",
                        AliasName = "Sequence",
                        MeasurementType = MeasurementType.Generic,
                        MeasurementUnit = MeasurementUnit.Generic,
                        UsedAsAttribute = false,
                        UsedAsMeasurement = false,
                    },
                    new MeasurementReadingDefinition()
                    {
                        Name = "KMSCT",
                        AliasName = "Sequence",
                        MeasurementType = MeasurementType.Generic,
                        MeasurementUnit = MeasurementUnit.Generic,
                        UsedAsAttribute = false,
                        UsedAsMeasurement = false,
                    },
                    new MeasurementReadingDefinition()
                    {
                        Name = "KMOPT",
                        AliasName = "Sequence",
                        MeasurementType = MeasurementType.Generic,
                        MeasurementUnit = MeasurementUnit.Generic,
                        UsedAsAttribute = false,
                        UsedAsMeasurement = false,
                    },
                },
                SupportedCategories = new List<IReadingCategory>()
                {
                    new MeasurementReadingCategory()
                    {
                        Name = "Marker",
                        SupportedValues = new List<IReadingDefinition>()
                        {
                            new MeasurementReadingDefinition
                            {
                                Name = "Model",
                                AliasName = "Model",
                                MeasurementType = MeasurementType.Generic,
                                MeasurementUnit = MeasurementUnit.Generic,
                                UsedAsAttribute = false,
                                UsedAsMeasurement = false,
                            },
                            new MeasurementReadingDefinition()
                            {
                                Name = "Empalme",
                                AliasName = "Empalme",
                                MeasurementType = MeasurementType.Generic,
                                MeasurementUnit = MeasurementUnit.Generic,
                                UsedAsAttribute = false,
                                UsedAsMeasurement = false,
                            },
                        }
                    },
                    new MeasurementReadingCategory()
                    {
                        Name = "Splice",
                        SupportedValues = new List<IReadingDefinition>()
                        {
                            new MeasurementReadingDefinition()
                            {
                                Name = "Splice",
                                AliasName = "Splice",
                                MeasurementType = MeasurementType.Generic,
                                MeasurementUnit = MeasurementUnit.Generic,
                                UsedAsAttribute = false,
                                UsedAsMeasurement = false,
                            },
                            new MeasurementReadingDefinition()
                            {
                                Name = "Date",
                                AliasName = "Date",
                                MeasurementType = MeasurementType.Generic,
                                MeasurementUnit = MeasurementUnit.Generic,
                                UsedAsAttribute = false,
                                UsedAsMeasurement = false,
                            },
                            new MeasurementReadingDefinition()
                            {
                                Name = "Descrptn",
                                AliasName = "Descrptn",
                                MeasurementType = MeasurementType.Generic,
                                MeasurementUnit = MeasurementUnit.Generic,
                                UsedAsAttribute = false,
                                UsedAsMeasurement = false,
                            },
                            new MeasurementReadingDefinition()
                            {
                                Name = "Location",
                                AliasName = "Location",
                                MeasurementType = MeasurementType.Generic,
                                MeasurementUnit = MeasurementUnit.Generic,
                                UsedAsAttribute = false,
                                UsedAsMeasurement = false,
                            },
                        }
                    },
                }
            };

            IMeasurementDeviceCapabilities deviceCapabilities = defaultCapabilities;

            // A CableLocatorDeviceModel, so the model also carries position offsets; its
            // Capabilities object is the one ProcessReading casts back to
            // MeasurementDeviceCapabilities and updates.
            m_Model = new CableLocatorDeviceModel()
            {
                Name = m_strName,
                Description = "2250M/E - 2273M/E",
                Manufacturer = "3M Dynatel",
                Capabilities = deviceCapabilities
            };
        }

        #region Serialization
        /// <summary>
        /// Restores the name, port and model from whatever entries are present. Unlike the public
        /// constructor it builds no default capabilities, so without a Model entry m_Model stays
        /// null. Without a Name entry the default name from the field initializer remains.
        /// </summary>
        protected Dynatel3MCableLocatorDevice(SerializationInfo info, StreamingContext context)
        {
            var enumerator = info.GetEnumerator();

            while (enumerator.MoveNext())
            {
                var entry = enumerator.Current;
                if (entry.Name == "Name")
                {
                    m_strName = info.GetString("Name");
                    // An empty or null stored name falls back to the default name.
                    if (string.IsNullOrEmpty(m_strName))
                    {
                        m_strName = DEFAULT_NAME;
                    }
                }
                else if (entry.Name == "Port")
                {
                    // The as casts leave the field null when the stored value is of another type.
                    m_btPort = entry.Value as Ports.BluetoothPort;
                }
                else if (entry.Name == "Model")
                {
                    m_Model = entry.Value as IMeasurementDeviceModel;
                }
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Name", m_strName);
            info.AddValue("Port", m_btPort);
            info.AddValue("Model", m_Model);
        }
        #endregion

        #region InvokeMethods

        /// <summary>
        /// Each Invoke wrapper catches and logs an exception thrown by a subscriber, so it does not
        /// reach the code that raised the event.
        /// </summary>
        void InvokeOnConnected()
        {
            try { OnConnected?.Invoke(); }
            catch (Exception ex) { log.Error(ex); }
        }

        void InvokeOnDisconnected()
        {
            try { OnDisconnected?.Invoke(); }
            catch (Exception ex) { log.Error(ex); }
        }

        void InvokeOnValueChanged(IReadingDefinition oldValue, IReadingDefinition newValue)
        {
            try { OnValueChanged?.Invoke(oldValue, newValue); }
            catch (Exception ex) { log.Error(ex); }
        }

        void InvokeOnValuesChanged()
        {
            try { OnValuesChanged?.Invoke(); }
            catch (Exception ex) { log.Error(ex); }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Appends one received character and, at each line end, checks whether the buffer now
        /// holds a whole record. A record is a header line "HL,type,…,n,category" (fields 1, 3 and
        /// 4 are used), then n field lines whose third comma field is "name : value", then a
        /// trailer line starting with "DL," that contains "n,". Example: after "HL,MR,x,2,Splice",
        /// two field lines and "DL,2,…", the record is parsed. At the earlier line ends the trailer
        /// check fails and the characters are kept.
        /// </summary>
        private void ProcessReading(int chr)
        {
            m_InputBuffer.Add((char)chr);
            // A line end is detected when the added character, taken as a one-character string,
            // equals Environment.NewLine; the split below accepts both "\r\n" and "\n".
            if (m_InputBuffer.Last().ToString() == Environment.NewLine)
            {
                var dataGroup = new string(m_InputBuffer.ToArray());
                log.Debug($"{dataGroup} (T: {System.Threading.Thread.CurrentThread.ManagedThreadId})");

                // A buffer that does not start with "HL" holds no record (e.g. the rest of one sent
                // before the link opened), so it is dropped at its line end.
                if (!dataGroup.StartsWith("HL"))
                {
                    m_InputBuffer = new List<char>();
                    return;
                }

                var dataLines = dataGroup.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
                // The dictionary is replaced before parsing, so readings from the previous record
                // are gone even if this record later fails.
                m_CurrentValues = new Dictionary<string, IReading>();

                var headerLine = dataLines[0].Split(',');
                // The count n is parsed outside the try below. A malformed header throws to the
                // DataReceived handler, which logs it, and the buffer is not reset here.
                var ln = int.Parse(headerLine[3]);

                // The buffer ends in a newline, so the split's last element is empty and the last
                // complete line sits at Length - 2. Until that line is a DL trailer with the
                // header's count, nothing is parsed and the buffer keeps growing.
                var trlrLine = dataLines[dataLines.Length - 2];
                if (trlrLine.StartsWith("DL,") && trlrLine.Contains(ln.ToString() + ","))
                {
                    try
                    {
                        var caps = (MeasurementDeviceCapabilities)Model.Capabilities;
                        var supCat = caps.SupportedCategories.ToList();
                        var supVal = caps.SupportedValues.ToList();
                        // Lookups search the device-level values first, then the values of the
                        // category named in header field 4. A name defined at both levels
                        // therefore resolves to the device-level definition.
                        supVal.AddRange(supCat.Where(x => x.Name.Equals(headerLine[4])).SelectMany(x => x.SupportedValues));

                        // MR records store each field as a reading and also use the fields to
                        // rebuild that category's definitions; other record types only store
                        // fields whose names are already defined.
                        if (headerLine[1].Equals("MR"))
                        {
                            var grpReadVal = new List<IReadingDefinition>();
                            for (int i = 1; i <= ln; i++)
                            {
                                var dataLine = dataLines[i].Split(',');
                                var attrVal = dataLine[2].Split(':');
                                // Field lines with an empty or single-space name are skipped. A
                                // field text without a colon makes attrVal[1] throw, which drops
                                // the whole record in the catch.
                                if (!attrVal[0].Equals("") && !attrVal[0].Equals(" "))
                                {
                                    attrVal[0] = attrVal[0].TrimEnd(' ');
                                    attrVal[1] = attrVal[1].TrimStart(' ');
                                    var usedVal = supVal.Where(x => x.Name.Equals(attrVal[0]));
                                    MeasurementReadingDefinition readVal;
                                    // Unknown names get a new generic definition, so MR records
                                    // can bring in fields the capabilities do not yet list.
                                    if (usedVal == null || usedVal.Count() == 0)
                                    {
                                        readVal = new MeasurementReadingDefinition
                                                    {
                                                        Name = attrVal[0],
                                                        AliasName = attrVal[0],
                                                        MeasurementType = MeasurementType.Generic,
                                                        MeasurementUnit = MeasurementUnit.Generic,
                                                        UsedAsAttribute = false,
                                                        UsedAsMeasurement = false,
                                                    };
                                    }
                                    else
                                    {
                                        readVal = (MeasurementReadingDefinition)usedVal.FirstOrDefault();
                                        if (readVal.MeasurementType == MeasurementType.Distance)
                                        {
                                            var unit = MeasurementUnit.Generic;
                                            var values = attrVal[1].Split(' ');
                                            // "ft-in" is tested before "in" because it also
                                            // contains "in"; any other unit word leaves Generic as
                                            // the source unit. Example: "Depth : 120 cm" gives
                                            // name "Depth", value "120 cm", val 120 and
                                            // Centimeters, which is converted to Depth's Meters. A
                                            // value without a space makes values[1] throw.
                                            if (values[1].Contains("cm"))       unit = MeasurementUnit.Centimeters;
                                            else if (values[1].Contains("ft-in"))   unit = MeasurementUnit.FeetInches;
                                            else if (values[1].Contains("in"))  unit = MeasurementUnit.Inches;

                                            // double.Parse uses the invariant culture, so the
                                            // device's decimal point is read the same whatever the
                                            // handheld's culture.
                                            double val = double.Parse(values[0], CultureInfo.InvariantCulture);
                                            // The converted number is stored back as text
                                            // formatted with the current culture.
                                            attrVal[1] = Devices.Utilities.ConvertValue(val, unit, readVal.MeasurementUnit).ToString();
                                        }
                                    }
                                    // Add throws when a name repeats within one record. The catch
                                    // logs it, so the record ends without OnValuesChanged and
                                    // m_CurrentValues keeps the fields added so far.
                                    m_CurrentValues.Add(attrVal[0], new MeasurementReading
                                                                    {
                                                                        Value = attrVal[1],
                                                                        TimeStamp = DateTime.UtcNow,
                                                                        Definition = readVal
                                                                    });
                                    grpReadVal.Add(readVal);
                                }
                            }
                            // The rebuilt category holds this record's definitions in field order.
                            var readGrp = new MeasurementReadingCategory() { Name = headerLine[4], SupportedValues = grpReadVal };
                            var chckGrp = supCat.Where(x => x.Name.Equals(headerLine[4])).FirstOrDefault();
                            if (chckGrp != null)
                            {
                                // Merging with an existing category first keeps record fields
                                // already in it (def). It then appends new fields (add) unless a
                                // device-level value has that name, so such names stay only at
                                // device level. Category fields absent from this record are
                                // dropped. When the category is new, all of the record's fields,
                                // device-level names included, go into it.
                                var def = readGrp.SupportedValues.Where(x => chckGrp.SupportedValues.Select(n => n.Name).ToList().Contains(x.Name));
                                var add = readGrp.SupportedValues.Where(x => !chckGrp.SupportedValues.Select(n => n.Name).ToList().Contains(x.Name));
                                add = add.Where(x => !caps.SupportedValues.Select(n => n.Name).ToList().Contains(x.Name));
                                readGrp.SupportedValues = new List<IReadingDefinition>(def);
                                ((List<IReadingDefinition>)readGrp.SupportedValues).AddRange(add);
                                supCat[supCat.IndexOf(chckGrp)] = readGrp;
                            }
                            else
                            {
                                supCat.Add(readGrp);
                            }
                            caps.SupportedCategories = supCat;
                            // Saves through the driver's measurement system; if the driver's Init
                            // was not called it is null, the exception is logged by the catch and
                            // no event is raised.
                            MeasurementSystem.Save();
                        }
                        else
                        {
                            // Non-MR records only fill readings for names already defined; unknown
                            // names are ignored and the capabilities do not change.
                            for (int i = 1; i <= ln; i++)
                            {
                                var dataLine = dataLines[i].Split(',');
                                var attrVal = dataLine[2].Split(':');
                                attrVal[0] = attrVal[0].TrimEnd(' ');
                                attrVal[1] = attrVal[1].TrimStart(' ');
                                var usedVal = supVal.Where(x => x.Name.Equals(attrVal[0]));
                                if (usedVal != null && usedVal.Count() > 0)
                                {
                                    var readVal = supVal.Where(x => x.Name.Equals(attrVal[0])).First();
                                    if (readVal.MeasurementType == MeasurementType.Distance)
                                    {
                                        var unit = MeasurementUnit.Generic;
                                        var values = attrVal[1].Split(' ');
                                        if (values[1].Contains("cm"))       unit = MeasurementUnit.Centimeters;
                                        else if (values[1].Contains("ft-in"))   unit = MeasurementUnit.FeetInches;
                                        else if (values[1].Contains("in"))  unit = MeasurementUnit.Inches;

                                        double val = double.Parse(values[0], CultureInfo.InvariantCulture);
                                        attrVal[1] = Devices.Utilities.ConvertValue(val, unit, readVal.MeasurementUnit).ToString();
                                    }
                                    m_CurrentValues.Add(attrVal[0], new MeasurementReading
                                                                     {
                                                                         Value = attrVal[1],
                                                                         TimeStamp = DateTime.UtcNow,
                                                                         Definition = readVal
                                                                     });
                                }
                            }
                        }
                        // Raised directly rather than through InvokeOnValuesChanged, so an
                        // exception from a subscriber is caught and logged by the catch below.
                        OnValuesChanged?.Invoke();
                        return;
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                        return;
                    }
                    finally
                    {
                        // Runs after both returns, so every record that passed the trailer check
                        // starts a fresh buffer, whether it parsed or failed.
                        m_InputBuffer = new List<char>();
                    }
                }
            }
            else if (m_InputBuffer.Count > 250)
            {
                // This limit is checked only when a non-newline character arrives.
                m_InputBuffer = new List<char>();
            }
        }

        /// <summary>
        /// XORs the character codes of input and formats the result as at least two uppercase hex
        /// digits; for "AB", 0x41 ^ 0x42 gives "03". An empty string throws in First.
        /// </summary>
        private string Xor(string input)
        {
            return input.Skip(1).Aggregate((int)input.First(), (l, r) => l ^ r).ToString("X2"); 
        }
        #endregion

        #region Properties
        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        /// <summary>
        /// The setter casts, so a port that is not a BluetoothPort throws InvalidCastException.
        /// </summary>
        public Ports.IVirtualPort Port
        {
            get { return m_btPort; }
            set { m_btPort = (Ports.BluetoothPort)value; }
        }

        public IMeasurementDeviceModel Model
        {
            get { return m_Model; }
        }

        public IMeasurementDeviceDriver Driver
        {
            get { return Dynatel3MCableLocatorDeviceDriver.Instance; }
        }

        /// <summary>
        /// Comes from the driver's static state, so it is null until
        /// Dynatel3MCableLocatorDeviceDriver.Init has been called.
        /// </summary>
        public IMeasurementSystem MeasurementSystem
        {
            get { return Dynatel3MCableLocatorDeviceDriver.Instance.MeasurementSystem; }
        }
        #endregion

        #region IMeasurementDevice Members
        /// <summary>
        /// Opens the port and marks the device connected. OnConnected can be raised more than once
        /// for one call: from here, from the port's OnConnected event and from the bonding task.
        /// Any exception is logged and rethrown; if Open throws, no handlers are attached and the
        /// state is unchanged.
        /// </summary>
        public void Connect()
        {
            try
            {
                // When the port is not bonded, a background task opens a second outgoing port to
                // the same address, ignoring open failures, and reports a connection if that
                // leaves it bonded. The task runs alongside the Open below and does not delay it.
                if (!m_btPort.IsBonded())
                {
                    var t = new System.Threading.Tasks.Task(() =>
                    {
                        var port = new Ports.BluetoothPort(m_btPort.Address, -1, Ports.BluetoothConnectionType.Outgoing);
                        try
                        {
                            port.Open();
                        }
                        catch { }
                        if (port.IsBonded())
                        {
                            m_bConnected = true;
                            this.InvokeOnConnected();
                        }
                        port.Close();
                    });
                    t.Start();
                }

                m_btPort.Open();
                // Handlers are attached only once per port object, so reconnecting on the same
                // port does not add them again.
                if (m_HandlersPort != m_btPort)
                {
                    // Each DataReceived event reads one byte and passes it as a character to
                    // ProcessReading; errors are logged inside the handler.
                    m_btPort.DataReceived += (sender, e) =>
                    {
                        try
                        {
                            var value = m_btPort.ReadByte();
                            this.ProcessReading(value);
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex);
                        }
                    };

                    m_btPort.OnConnected += (strName, strAddress) =>
                    {
                        m_bConnected = true;
                        this.InvokeOnConnected();
                    };

                    m_btPort.OnDisconnected += (strName, strAddress) =>
                    {
                        // Only a disconnect of this port's own address changes the state; the
                        // reported address string is converted to the port's numeric form for the
                        // comparison.
                        if (m_btPort.Address == SystemUtilities.SysUtil.ConvertBluetoothAddressToLong(strAddress))
                        {
                            m_bConnected = false;
                            this.InvokeOnDisconnected();
                        }
                    };

                    m_HandlersPort = m_btPort;
                }
                m_bConnected = true;
                this.InvokeOnConnected();
                
            }
            catch (Exception ex)
            {
                log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Closes the port and reports disconnection. The handlers stay attached, so a later
        /// Connect on the same port reuses them. If Close throws, the exception is logged and
        /// rethrown before the state changes.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                m_btPort.Close();
                m_bConnected = false;
                this.InvokeOnDisconnected();
            }
            catch (Exception ex)
            {
                log.Error(ex);
                throw;
            }
        }

        public bool IsConnected()
        {
            return m_bConnected;
        }

        public void ClearValues()
        {
            m_CurrentValues = null;
        }

        /// <summary>
        /// Returns null when no record has been read or the values were cleared. An unknown name
        /// throws KeyNotFoundException inside the try; it is logged and null is returned.
        /// </summary>
        public IReading GetValue(string Name)
        {
            try
            {
                if (m_CurrentValues == null)
                    return null;

                return (IReading)m_CurrentValues[Name];
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
            return null;
        }

        /// <summary>
        /// Returns null when there are no values, otherwise a new list of all stored readings.
        /// </summary>
        public IEnumerable<IReading> GetValues()
        {
            IEnumerable<IReading> val = null;
            try
            {
                if (m_CurrentValues == null)
                    return null;

                val = m_CurrentValues.Keys.Select(GetValue).Where(v => v != null).ToList();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return val;
        }

        public event MeasurementDeviceEvents.OnConnectedHandler OnConnected;
        public event MeasurementDeviceEvents.OnDisconnectedHandler OnDisconnected;
        public event MeasurementDeviceEvents.OnValueChangedHandler OnValueChanged;
        public event MeasurementDeviceEvents.OnValuesChangedHandler OnValuesChanged;
        #endregion
    }
}
