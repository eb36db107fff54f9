namespace ALRINOR.Zeno
{
    /// <summary>
    /// Uset to load/save a survey device configuration.
    /// </summary>
    internal interface ISurveyDeviceConfiguration
    {
        /// <summary>
        /// Loads the configuration from a <c>string</c>.
        /// </summary>
        /// <param name="ConfigData"><c>String</c> containing the configuration data .</param>
        void Load(string ConfigData);

        /// <summary>
        /// Saves the configuration to a <c>string</c>.
        /// </summary>
        /// <param name="ConfigData"><c>String</c> containing the configuration data .</param>
        void Save(out string ConfigData);
    }
}
