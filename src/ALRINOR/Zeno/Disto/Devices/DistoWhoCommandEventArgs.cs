/*
 * Parses a device identification reply into an IP address and five strings taken from numbered
 * fields. Parameters and Command come from the base class. A failure is logged, stops parsing and
 * leaves the remaining properties null.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace ALRINOR.Zeno.Disto.Devices
{
    internal class DistoWhoCommandEventArgs : DistoCommandEventArgs
    {
        #region Constructor / Destructor

        public DistoWhoCommandEventArgs(Dictionary<int, string> args)
            : base(args)
        {
            try
            {
                // Two Replace passes drop up to two zeros after each dot, so a padded octet ".001"
                // becomes ".1" and ".010" becomes ".10" before IPAddress.Parse.
                IpAddress = IPAddress.Parse(Parameters[1].Replace(".0", ".").Replace(".0", "."));
                SerialNumber = Parameters[12];
                DeviceType = Parameters[13];
                SoftwareName = Parameters[16];
                SoftwareVersion = Parameters[17];
                WlanVersion = Parameters[100];
            }
            catch (Exception ex)
            {

                log.Debug("error while creating DistoWhoCommandEventArgs" + ex.Message, ex);
            }
        }

        #endregion

        #region DistoWhoCommandEvents

        public IPAddress IpAddress { get; set; }
        public string SerialNumber { get; set; }
        public string DeviceType { get; set; }
        public string SoftwareName { get; set; }
        public string SoftwareVersion { get; set; }
        public string WlanVersion { get; set; }

        #endregion
    }
}
