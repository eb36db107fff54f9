namespace ALRINOR.Zeno {
    #region Usings
    using System;
    using System.Collections.Generic;

    using ALRINOR.Zeno.SurveyDevices;
    #endregion	

    /// <summary>
    /// Provides access to the available survey device drivers.
    /// </summary>
    interface ISurveyDeviceDriverFactory {
        /// <summary>
        /// Drivers are keyed by Guid; GetDrivers filters by driver type instead.
        /// </summary>
        ISurveyDeviceDriver GetDriverByID(Guid ID);
        IList<ISurveyDeviceDriver> GetDrivers(SurveyDeviceDriverType eType);
    }
}
