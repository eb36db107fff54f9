namespace ALRINOR.Zeno.SurveySystems {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ALRINOR.Zeno.SurveySystems.Resources.Strings.Strings", typeof(Strings).GetTypeInfo().Assembly);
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
        ///   Looks up a localized string similar to Confirm limits exceeded message.
        /// </summary>
        public static string ConfirmLimitsExceededMessage {
            get {
                return ResourceManager.GetString("ConfirmLimitsExceededMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Confirm limits exceeded title.
        /// </summary>
        public static string ConfirmLimitsExceededTitle {
            get {
                return ResourceManager.GetString("ConfirmLimitsExceededTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measure position title.
        /// </summary>
        public static string MeasurePositionTitle {
            get {
                return ResourceManager.GetString("MeasurePositionTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed measuring point(s)!.
        /// </summary>
        public static string MsgFailedToMeasurePoint {
            get {
                return ResourceManager.GetString("MsgFailedToMeasurePoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to measure point busy.
        /// </summary>
        public static string MsgFailedToMeasurePointBusy {
            get {
                return ResourceManager.GetString("MsgFailedToMeasurePointBusy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Provide value for required attributes.
        /// </summary>
        public static string MsgProvideValueForRequiredAttributes {
            get {
                return ResourceManager.GetString("MsgProvideValueForRequiredAttributes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No position.
        /// </summary>
        public static string NoPosition {
            get {
                return ResourceManager.GetString("NoPosition", resourceCulture);
            }
        }
    }
}
