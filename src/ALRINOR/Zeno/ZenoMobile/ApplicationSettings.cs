using System;
using System.Runtime.Serialization;
using ALRINOR.Zeno.Framework;
using ALRINOR.SystemUtilities;
using System.Reflection;


namespace  ALRINOR.Zeno.ZenoMobile
{
    [Serializable]
    public class ApplicationSettings : PropertySet
    {
        public ApplicationSettings()
        {
            LastUsedProject = "";
            LastUsedBasedOnProject = "";
            LastUsedStorageLocation = StorageType.Temporary;
            LastUsedProjectLocation = StorageType.Temporary;
            LastUsedBasedOnProjectLocation = StorageType.Temporary;

        }

        protected ApplicationSettings(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            //do nothing
        }

        /// <summary>
        /// Gets the Name for the ApplicationSettings
        /// </summary>
        public static string Name
        { get { return typeof(ApplicationSettings).FullName; } }

        /// <summary>
        /// Gets or sets the type of the last used storage.
        /// </summary>
        /// <value>The type of the last used storage.</value>
        public StorageType LastUsedStorageLocation { get { return (StorageType)Get(GetPropertyName(MethodBase.GetCurrentMethod()), StorageType.Temporary); } set { Set(GetPropertyName(MethodBase.GetCurrentMethod()), value); } }

        #region LastUsedProject

            /// <summary>
            /// Gets or sets the last used project name.
            /// </summary>
            /// <value> The last used project name.</value>
            public string LastUsedProject { get { return (string)Get(GetPropertyName(MethodBase.GetCurrentMethod())); } set { Set(GetPropertyName(MethodBase.GetCurrentMethod()), value); } }
            

            /// <summary>
            /// Gets or sets the last used project's location.
            /// </summary>
            /// <value> The last used project's location.</value>
            public StorageType LastUsedProjectLocation { get { return (StorageType)Get(GetPropertyName(MethodBase.GetCurrentMethod()), StorageType.Temporary); } set { Set(GetPropertyName(MethodBase.GetCurrentMethod()), value); } }

            #endregion

        #region LastUsedBasedOnProject
            
            /// <summary>
            /// Gets or sets the last used based on project name.
            /// </summary>
            /// <value> The last used based on project name.</value>
            public string LastUsedBasedOnProject { get { return (string)Get(GetPropertyName(MethodBase.GetCurrentMethod())); } set { Set(GetPropertyName(MethodBase.GetCurrentMethod()), value); } }
            

            /// <summary>
            /// Gets or sets the last used based on project's location.
            /// </summary>
            /// <value> The last used based on project's location.</value>
            public StorageType LastUsedBasedOnProjectLocation { get { return (StorageType)Get(GetPropertyName(MethodBase.GetCurrentMethod()), StorageType.Temporary); } set { Set(GetPropertyName(MethodBase.GetCurrentMethod()), value); } }

            #endregion

    }//end of ApplicationSettings

}//end of ALRINOR.Zeno.ZenoMobile
