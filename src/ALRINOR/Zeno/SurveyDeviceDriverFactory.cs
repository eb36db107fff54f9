namespace ALRINOR.Zeno {
    #region Usings
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    #endregion

    /// <summary>
    /// The survey device drivers of the program: every class of this assembly that implements
    /// ISurveyDeviceDriver and has a public parameterless constructor, created once.
    /// </summary>
    internal class SurveyDeviceDriverFactory : ISurveyDeviceDriverFactory {
        private static log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static List<ISurveyDeviceDriver> s_lstDrivers;

        /// <summary>
        /// Log file the drivers give their devices (cleared when a device is created).
        /// </summary>
        public static string DeviceDriverLogfile {
            get { return Path.Combine(Path.GetTempPath(), "DeviceDriver.log"); }
        }

        private static List<ISurveyDeviceDriver> Drivers {
            get {
                if (s_lstDrivers == null) {
                    List<ISurveyDeviceDriver> lstDrivers = new List<ISurveyDeviceDriver>();
                    foreach (Type t in typeof(SurveyDeviceDriverFactory).Assembly.GetTypes()
                             .Where(t => typeof(ISurveyDeviceDriver).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)) {
                        try {
                            lstDrivers.Add((ISurveyDeviceDriver)Activator.CreateInstance(t));
                        }
                        catch (Exception e) {
                            log.Error(e);
                        }
                    }
                    s_lstDrivers = lstDrivers;
                }
                return s_lstDrivers;
            }
        }

        /// <summary>
        /// The driver with this ID, or null.
        /// </summary>
        public ISurveyDeviceDriver GetDriverByID(Guid ID) {
            return Drivers.FirstOrDefault(d => d.ID == ID);
        }

        /// <summary>
        /// The drivers of the given type(s).
        /// </summary>
        public IList<ISurveyDeviceDriver> GetDrivers(SurveyDeviceDriverType eType) {
            return Drivers.Where(d => (d.Type & eType) != 0).ToList();
        }
    }
}
