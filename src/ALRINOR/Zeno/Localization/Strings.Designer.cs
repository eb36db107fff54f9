namespace ALRINOR.Zeno.Localization {
    using System;
    using System.Reflection;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Strings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ALRINOR.Zeno.Localization.Resources.Strings.Strings", typeof(Strings).GetTypeInfo().Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Antenna selection success: {0}.
        /// </summary>
        public static string AntennaSelectionSuccess {
            get {
                return ResourceManager.GetString("AntennaSelectionSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit properties active profile.
        /// </summary>
        public static string EditPropertiesActiveProfile {
            get {
                return ResourceManager.GetString("EditPropertiesActiveProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Realtime corrections.
        /// </summary>
        public static string RealtimeCorrections {
            get {
                return ResourceManager.GetString("RealtimeCorrections", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Satellite based corrections.
        /// </summary>
        public static string SatelliteBasedCorrections {
            get {
                return ResourceManager.GetString("SatelliteBasedCorrections", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set antenna subtitle.
        /// </summary>
        public static string SetAntennaSubtitle {
            get {
                return ResourceManager.GetString("SetAntennaSubtitle", resourceCulture);
            }
        }
    }
}
