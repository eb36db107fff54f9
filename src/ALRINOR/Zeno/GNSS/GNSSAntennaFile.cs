using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// The antenna list (list.ant): one antenna per line as
    /// "IGS name;name;L1 east;L1 north;L1 up;L2 east;L2 north;L2 up" with the offsets of the phase
    /// centres in metres; the IGS name is the 16-character antenna name followed by the 4-character
    /// radome. Empty lines and lines starting with '#' are skipped; missing offsets are left out.
    /// </summary>
    internal class GNSSAntennaFile
    {
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private Dictionary<string, string[]> m_dicAntennas = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);

        public GNSSAntennaFile(string strPath)
        {
            try
            {
                foreach (string strLine in File.ReadAllLines(strPath))
                {
                    if (strLine.Trim().Length == 0 || strLine.TrimStart().StartsWith("#"))
                        continue;
                    string[] arrFields = strLine.Split(';');
                    m_dicAntennas[arrFields[0].Trim()] = arrFields;
                }
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        /// <summary>
        /// Finds an antenna by its IGS name (antenna and radome, compared without the padding).
        /// </summary>
        public bool SearchAntennaByIGSName(string strIGSName, out IGNSSAntenna Antenna)
        {
            Antenna = null;
            string[] arrFields;
            if (strIGSName == null || !m_dicAntennas.TryGetValue(strIGSName.Trim(), out arrFields))
                return false;

            GNSSAntenna antenna = new GNSSAntenna(arrFields.Length > 1 && arrFields[1].Trim().Length > 0 ? arrFields[1].Trim() : arrFields[0].Trim());
            antenna.IGSName = arrFields[0].Trim();
            antenna.Type = GNSSAntennaType.Unknown;
            if (arrFields.Length >= 5)
            {
                antenna.Type |= GNSSAntennaType.L1;
                antenna.SetOffsets(GNSSAntennaType.L1, new GNSSAntennaOffsets(Parse(arrFields[2]), Parse(arrFields[3]), Parse(arrFields[4])));
            }
            if (arrFields.Length >= 8)
            {
                antenna.Type |= GNSSAntennaType.L2;
                antenna.SetOffsets(GNSSAntennaType.L2, new GNSSAntennaOffsets(Parse(arrFields[5]), Parse(arrFields[6]), Parse(arrFields[7])));
            }
            Antenna = antenna;
            return true;
        }

        private static double Parse(string strValue)
        {
            return Double.Parse(strValue.Trim(), CultureInfo.InvariantCulture);
        }
    }
}
