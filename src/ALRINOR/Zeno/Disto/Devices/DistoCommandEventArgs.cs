/*
 * Holds one parsed device reply. The base constructor keeps the numbered field dictionary for
 * subclasses and maps field 0 to a DistoCommands value through DistoCommandCodeHelper.GetEnum; if
 * the key is missing or mapping fails, the error is logged and Command keeps its default.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ALRINOR.Zeno.Disto.Devices
{

    internal class DistoCommandEventArgs : EventArgs
    {
        #region Properties

        public DistoCommands Command { get; set; }
        /// <summary>
        /// Holds the caller's dictionary itself, not a copy; subclasses read their fields from it
        /// by numeric key.
        /// </summary>
        protected Dictionary<Int32, string> Parameters { get; set; }

        #endregion

        #region Constructor / Destructor

        public DistoCommandEventArgs(Dictionary<Int32, string> args)
        {
            try
            {
                this.Parameters = args;
                Command = (DistoCommands) DistoCommandCodeHelper.GetEnum(args[0]);
            }
            catch (Exception ex)
            {

                log.Debug("error while creating DistoCommandEventArgs" + ex.Message, ex);
            }
        }

        #endregion
        protected static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }


}
