/*
 * Base payload for device events, plus a level-status subtype. DistoEventEventArgs is built either
 * from a DistoEventCodes value, which also sets EventDescription to the enum name, or from a reply
 * dictionary. In the dictionary case, field 0 is mapped through DistoCommandCodeHelper.GetEnum and
 * Parameters is kept for subclasses. DistoLevelStatusEventArgs adds a LevelStatus given directly
 * or parsed from field 1.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ALRINOR.Zeno.Disto.Devices
{
    internal class DistoEventEventArgs : EventArgs
    {
        public DistoEventCodes EventCode { get; set; }

        public DistoEventEventArgs(DistoEventCodes code)
        {
            try
            {
                this.EventCode = code;
                this.EventDescription = code.ToString();
            }
            catch (Exception ex)
            {
                log.Debug("error while creating DistoEventEventArgs" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Null when the code-based constructor is used; only the dictionary constructor fills it.
        /// </summary>
        protected Dictionary<Int32, string> Parameters;

        public DistoEventEventArgs(Dictionary<int, string> parameters)
        {
            try
            {
                this.Parameters = parameters;
                // EventDescription is left null on this path.
                this.EventCode = (DistoEventCodes) DistoCommandCodeHelper.GetEnum(parameters[0]);
            }
            catch (Exception ex)
            {
                log.Debug("error while creating DistoEventEventArgs" + ex.Message, ex);
            }
        }

        public String EventDescription { get; set; }


        protected static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }

    class DistoLevelStatusEventArgs : DistoEventEventArgs
    {
        public DistoLevelStatusEventArgs(DistoEventCodes code, LevelStatus levelStatus)
            : base(code)
        {
            try
            {
                LevelStatus = levelStatus;
            }
            catch (Exception ex)
            {

                log.Debug("error while creating DistoLevelStatusEventArgs" + ex.Message, ex);
            }
        }

        public DistoLevelStatusEventArgs(Dictionary<Int32, string> parameters)
            : base(parameters)
        {
            try
            {
                // The enum cast does not check that the number is a defined LevelStatus member, so
                // an unknown code passes through as a bare value.
                LevelStatus = (LevelStatus)int.Parse(parameters[1]);
            }
            catch (Exception ex)
            {

                log.Debug("error while creating DistoLevelStatusEventArgs" + ex.Message, ex);
            }
        }

        public LevelStatus LevelStatus { get; set; }
    }
}
