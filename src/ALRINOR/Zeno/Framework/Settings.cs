/*
 * Defines the groups of application settings as PropertySet subclasses, plus the manager that
 * keeps them on disk. Each property reads through the inherited Get, passing a fallback value, and
 * writes through Set; the key is whatever GetPropertyName derives from the running accessor. Each
 * group's static Name is its full type name, and SystemSettingsManager stores the groups under
 * those names. File must be set before Load or Save: Load reads a BinaryFormatter file and then
 * adds any group still missing, and Save writes through a temporary file. WebMapServerSettings
 * also keeps an ordered list of server names and a nested PropertySet of connection values for
 * each name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using log4net;

using ALRINOR.Zeno.Utilities;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.DataSources;


namespace ALRINOR.Zeno.Framework
{
	/// <summary>
	/// Position settings
	/// </summary>
	[Serializable]
	public class PositionSettings : PropertySet
	{
		#region Constants 

		/// <summary>
		/// Returned by PositionUsage when the set holds no value for it.
		/// </summary>
		private const PositionUsageType POSITION_USAGE_TYPE = PositionUsageType.NewPosition;

		#endregion

		#region Constructor

		public PositionSettings()
			: base()
		{
		}

		protected PositionSettings(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Full type name, used by SystemSettingsManager.Load as the key this group is looked up
		/// under; renaming or moving the class changes that key.
		/// </summary>
		public static string Name
		{
			get
			{
				return typeof(PositionSettings).FullName;
			}
		}

		public PositionUsageType PositionUsage
		{
			get
			{
				// The key comes from GetPropertyName applied to this accessor's MethodInfo, so no
				// string literal ties getter and setter together; the constant is the fallback
				// handed to Get, and the boxed result is cast back to the enum.
				return (PositionUsageType)Get(GetPropertyName(MethodInfo.GetCurrentMethod()), POSITION_USAGE_TYPE);
			}
			set
			{
				Set(GetPropertyName(MethodInfo.GetCurrentMethod()), value);
			}
		}

		public LimitSettings Limits
		{
			get
			{
				// A new LimitSettings is built on every read as Get's fallback; to change limits,
				// read the object, modify it and assign it back through the setter so the change
				// goes through Set.
				return (LimitSettings)Get(GetPropertyName(MethodInfo.GetCurrentMethod()), new LimitSettings());
			}
			set
			{
				Set(GetPropertyName(MethodInfo.GetCurrentMethod()), value);	
			}
		}

		public StreamingSettings Streaming
		{
			get
			{
				return (StreamingSettings)Get(GetPropertyName(MethodInfo.GetCurrentMethod()), new StreamingSettings());
			}
			set
			{
				Set(GetPropertyName(MethodInfo.GetCurrentMethod()), value);	
			}
		}

		#endregion

		/// <summary>
		/// Nested group of accuracy limits; each limit falls back to NaN, so callers must test with
		/// double.IsNaN, because NaN compares unequal to everything, itself included.
		/// </summary>
		[Serializable]
		public class LimitSettings : PropertySet
		{
			#region Constructor
			public LimitSettings() : base()
			{
			}

			protected LimitSettings(SerializationInfo info, StreamingContext context) : base(info, context)
			{
			}

			#endregion

			#region Properties

			public static string Name
			{
				get
				{
					return typeof(LimitSettings).FullName;
				}
			}

			public double AccuracyLimit2D
			{
				get
				{
					return (double)Get(GetPropertyName(MethodInfo.GetCurrentMethod()), double.NaN);
				}
				set
				{
					Set(GetPropertyName(MethodInfo.GetCurrentMethod()), value);
				}
			}

			public double AccuracyLimit3D
			{
				get
				{
					return (double)Get(GetPropertyName(MethodInfo.GetCurrentMethod()), double.NaN);
				}
				set
				{
					Set(GetPropertyName(MethodInfo.GetCurrentMethod()), value);
				}
			}

			public double AccuracyLimitHeight
			{
				get
				{
					return (double)Get(GetPropertyName(MethodInfo.GetCurrentMethod()), double.NaN);
				}
				set
				{
					Set(GetPropertyName(MethodInfo.GetCurrentMethod()), value);
				}
			}

			/// <summary>
			/// Falls back to false when nothing is stored.
			/// </summary>
			public bool IsActive
			{
				get
				{
					return (bool)Get(GetPropertyName(MethodInfo.GetCurrentMethod()), false);
				}
				set
				{
					Set(GetPropertyName(MethodInfo.GetCurrentMethod()), value);
				}
			}
			#endregion
		}


		/// <summary>
		/// Nested group of streaming intervals; as with the limits, both intervals fall back to NaN
		/// and IsActive falls back to false when nothing is stored.
		/// </summary>
		[Serializable]
		public class StreamingSettings : PropertySet
		{
			#region Constructors

			public StreamingSettings()
				: base()
			{
			}

			protected StreamingSettings(SerializationInfo info, StreamingContext context)
				: base(info, context)
			{
			}

			#endregion

			#region Properties

			public static string Name
			{
				get
				{
					return typeof(StreamingSettings).FullName;
				}
			}

			public double TimeInterval
			{
				get
				{
					return (double)Get(GetPropertyName(MethodInfo.GetCurrentMethod()), double.NaN);
				}
				set
				{
					Set(GetPropertyName(MethodInfo.GetCurrentMethod()), value);
				}
			}

			public double DistanceInterval
			{
				get
				{
					return (double)Get(GetPropertyName(MethodInfo.GetCurrentMethod()), double.NaN);
				}
				set
				{
					Set(GetPropertyName(MethodInfo.GetCurrentMethod()), value);
				}
			}

			public bool IsActive
			{
				get
				{
					return (bool)Get(GetPropertyName(MethodInfo.GetCurrentMethod()), false);
				}
				set
				{
					Set(GetPropertyName(MethodInfo.GetCurrentMethod()), value);
				}
			}

			#endregion
		}
	}

	/// <summary>
	/// Editor settings
	/// </summary>
	[Serializable]
	public class EditorSettings : PropertySet
	{
		#region Constants

		/// <summary>
		/// Fallback values for the three flags below when the set has no entry for them.
		/// </summary>
		private const bool DEFAULT_FOR_SHOW_FEATURE_TAG = true;
		private const bool DEFAULT_FOR_SHOW_ATTRIBUTRES = false;
        private const bool DEFAULT_FOR_CLONE_ATTRIBUTRES = false;

		#endregion

		#region Constructor

		public EditorSettings()
			: base()
		{
		}

		protected EditorSettings(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#endregion

		#region Properties

		public static string Name
		{
			get
			{
				return typeof(EditorSettings).FullName;
			}
		}

		public bool ShowFeatureTag
		{
			get
			{
				return (bool)Get(GetPropertyName(MethodInfo.GetCurrentMethod()), DEFAULT_FOR_SHOW_FEATURE_TAG);
			}
			set
			{
				Set(GetPropertyName(MethodInfo.GetCurrentMethod()), value);
			}
		}

        public bool ShowAttributes
        {
            get
            {
                return (bool)Get(GetPropertyName(MethodInfo.GetCurrentMethod()), DEFAULT_FOR_SHOW_ATTRIBUTRES);
            }
            set
            {
                Set(GetPropertyName(MethodInfo.GetCurrentMethod()), value);
            }
        }

        public bool CloneAttributes
        {
            get
            {
                return (bool)Get(GetPropertyName(MethodInfo.GetCurrentMethod()), DEFAULT_FOR_CLONE_ATTRIBUTRES);
            }
            set
            {
                Set(GetPropertyName(MethodInfo.GetCurrentMethod()), value);
            }
        }

		#endregion
	}


	/// <summary>
	/// Survey settings
	/// </summary>
	[Serializable]
	public class SurveySettings : PropertySet
	{
		#region Constants

		private const int DEFAULT_OCCUPATION_TIME = 1;
		private const double DEFAULT_ANTENNA_HEIGHT = 1.2;

		#endregion

		#region Constructor

		public SurveySettings()
			: base()
		{
		}

		protected SurveySettings(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#endregion

		#region Properties

		public static string Name
		{
			get
			{
				return typeof(SurveySettings).FullName;
			}
		}

		public int OccupationTime
		{
			get
			{
				// The cast unboxes Get's result, so a value stored under this key as anything
				// other than a boxed int throws InvalidCastException.
				return (int)Get(GetPropertyName(MethodInfo.GetCurrentMethod()), DEFAULT_OCCUPATION_TIME);
			}
			set
			{
				Set(GetPropertyName(MethodInfo.GetCurrentMethod()), value);
			}
		}

		public double AntennaHeight
		{
			get
			{
                // The constant is a double, so the fallback boxes as double and matches the cast.
                return (double)Get(GetPropertyName(MethodInfo.GetCurrentMethod()), DEFAULT_ANTENNA_HEIGHT);
			}
			set
			{
				Set(GetPropertyName(MethodInfo.GetCurrentMethod()), value);
			}
		}

		#endregion
	}


	/// <summary>
	/// Dropbox settings
	/// </summary>
	[Serializable]
	public class DropBoxSettings : PropertySet
	{
		#region Constants

		private const string DEFAULT_TOKEN = "";

		#endregion

		#region Constructor

		public DropBoxSettings()
			: base()
		{
		}

		protected DropBoxSettings(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#endregion

		#region Properties

		public static string Name
		{
			get
			{
				return typeof(DropBoxSettings).FullName;
			}
		}

		public string Token
		{
			get
			{
				return (string)Get(GetPropertyName(MethodInfo.GetCurrentMethod()), DEFAULT_TOKEN);
			}
			set
			{
				// A null assignment is stored as DEFAULT_TOKEN, so the getter never returns null
				// because of a null set.
				Set(GetPropertyName(MethodInfo.GetCurrentMethod()), value ?? DEFAULT_TOKEN);
			}
		}

		public string AccountName
		{
			get
			{
				// AccountName reuses DEFAULT_TOKEN both as its fallback and as the replacement for
				// null.
				return (string)Get(GetPropertyName(MethodInfo.GetCurrentMethod()), DEFAULT_TOKEN);
			}
			set
			{
				Set(GetPropertyName(MethodInfo.GetCurrentMethod()), value ?? DEFAULT_TOKEN);
			}
		}

		#endregion
	}

	/// <summary>
	/// Disto settings
	/// </summary>
	[Serializable]
	public class DistoSettings : PropertySet
	{
		#region Constants

		private const bool DEFAULT_FOR_SHOW_SETUP_ASSISTENT = true;

		#endregion

		#region Constructor

		public DistoSettings()
			: base()
		{
		}

		protected  DistoSettings(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#endregion

		#region Properties

		public static string Name
		{
			get
			{
				return typeof(DistoSettings).FullName;
			}
		}

		public bool ShowSetupAssistent
		{
			get
			{
				// Reads true until something sets it to false.
				return (bool)Get(GetPropertyName(MethodInfo.GetCurrentMethod()), DEFAULT_FOR_SHOW_SETUP_ASSISTENT);
			}
			set
			{
				Set(GetPropertyName(MethodInfo.GetCurrentMethod()), value);
			}
		}

		#endregion
	}

    /// <summary>
    /// Web map server settings
    /// </summary>
    [Serializable]
    public class WebMapServerSettings : PropertySet
    {
        #region Declarations

        /// <summary>
        /// Per-instance list that starts empty and is handed to Get as the fallback for List.
        /// </summary>
        private List<string> DEFAULT_SERVER_LIST = new List<string>();

        /// <summary>
        /// Static logger shared by all instances; GetService writes its failures here.
        /// </summary>
        private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Constructor

        public WebMapServerSettings()
            : base()
        {
        }

        protected WebMapServerSettings(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion

        #region Properties

        public static string Name
        {
            get
            {
                return typeof(WebMapServerSettings).FullName;
            }
        }

        /// <summary>
        /// Gets or sets the list.
        /// </summary>
        /// <value>The list.</value>
        public List<String> List
        {
            get
            {
                // A stored value that is not a List<string> makes this cast throw
                // InvalidCastException.
                return (List<string>)Get(GetPropertyName(MethodInfo.GetCurrentMethod()), DEFAULT_SERVER_LIST);
            }
            set
            {
                Set(GetPropertyName(MethodInfo.GetCurrentMethod()), value);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the service.
        /// </summary>
        /// <param name="wmsService">The WMS service.</param>
        public void SetService(IWebService wmsService)
        {
            // Name zur Liste hinzufügen (wenn noch nicht vorhanden)
            if (!List.Contains(wmsService.Name))
            {
                // New names go to the front, and an existing name keeps its place, so saving a
                // service again does not reorder the list. Contains uses ordinal string equality,
                // so names that differ only in case count as distinct.
                List.Insert(0, wmsService.Name);
            }

            // PropertySet mit Connection-Info erstellen
            var connection = (IWebServiceConnection)wmsService;
            // The set already stored under the service name is reused when there is one, so other
            // entries in it survive. The cast to IWebServiceConnection just above throws for a
            // service that does not implement it; that happens before anything is stored, though
            // the name has already been inserted into List by then.
            var propertySet = Get(wmsService.Name) as PropertySet ?? new PropertySet();
            propertySet.Set("Url", connection.Url);
            propertySet.Set("User", connection.User);
            propertySet.Set("Password", connection.Password);

            // Alle als PropertySet speichern
            Set(wmsService.Name, propertySet);
        }

        /// <summary>
        /// Gets the service.
        /// </summary>
        /// <param name="strName">Name of the service.</param>
        /// <returns></returns>
        public IWebService GetService(String strName)
        {
            IWebService wmsService = null;
            // Wenn einzelnen Server dann Service neu erstellen
            try
            {
                // A WebMapService is created whatever was saved: only the name and the three
                // connection values are persisted, not the service type.
                wmsService = new WebMapService();
                // If nothing usable is stored under strName, this cast yields null or throws, and
                // propertySet.Get then throws; the catch logs the error and returns null, so
                // callers must check the result.
                var propertySet = (PropertySet)Get(strName);
                var connection = (IWebServiceConnection)wmsService;
                wmsService.Name = strName;
                connection.Url = (string)propertySet.Get("Url");
                connection.User = (string)propertySet.Get("User");
                connection.Password = (string)propertySet.Get("Password");

            }
            catch(Exception ex)
            {
                log.Error(ex);
                wmsService = null;
            }
            return wmsService;
        }

        #endregion

    }


	/// <summary>
	/// System settings implementation
	/// </summary>
	[Serializable]
	public class SystemSettingsManager : PropertySet, ISerializable, ISystemSettings
	{
		#region Declarations

		private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		#endregion

		#region Constructor

		public SystemSettingsManager()
            : base()
		{
		}

		protected SystemSettingsManager(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#endregion

		#region Implementation of ISystemSettings

		/// <summary>
		/// NonSerialized, so the path must be assigned again on every new or deserialized instance
		/// before Load or Save.
		/// </summary>
		[NonSerialized]
		private string	m_strSettingsFile;

		public string File
		{
			get
			{
				return m_strSettingsFile;
			}
			set
			{
				m_strSettingsFile = value;

				// Assigning the path creates its directory at once, so Save can later create files
				// there.
				string strDirectory = global::System.IO.Path.GetDirectoryName(m_strSettingsFile);
				if (!global::System.IO.Directory.Exists(strDirectory))
				{
					global::System.IO.Directory.CreateDirectory(strDirectory);
				}
			}
		}

		public void Load()
		{
			try
			{
				// File.Exists returns false for a missing file or a null path, so a first run
				// skips reading and goes straight to adding defaults.
				if (global::System.IO.File.Exists(File))
				{
					try
					{
					BinaryFormatter formatter = new BinaryFormatter();

                    using (
                        FileStream stream = new FileStream(File, FileMode.Open, FileAccess.Read)
                        )
					{
						// Deserializing builds a whole second manager; taking over only its list
						// keeps this instance's File path. A read failure, including a file
						// holding another type that fails this cast, is logged by the inner catch,
						// leaves the current list as it was, and the defaults below are still
						// added.
						SystemSettingsManager tempSettings = (SystemSettingsManager)formatter.Deserialize(stream);

                        // We only want to keep a copy of the m_lstProperties field.   
                        m_lstProperties = tempSettings.m_lstProperties;
					}
					}
					catch (Exception ex)
					{
						log.Error(ex);
					}
				}

				// Covers the case where neither construction nor the file supplied a list, so the
				// Find calls below cannot hit null.
				if (m_lstProperties == null) m_lstProperties = new List<IProperty>();

				// Ensure existence of unit settings property set
				if (m_lstProperties.Find(x => x.Name == UnitSettings.Name) == null)
				{
					// Each group is added only when no entry with its full type name exists, so
					// loaded groups keep their stored values and an older file gains any newer
					// group with its fallbacks. A new settings group needs its own check here.
					Set(UnitSettings.Name, new UnitSettings());
				}

				// Ensure existence of map settings property set
				if (m_lstProperties.Find(x => x.Name == MapSettings.Name) == null)
				{
					Set(MapSettings.Name, new MapSettings());
				}

				// Ensure existence of position settings property set
				if (m_lstProperties.Find(x => x.Name == PositionSettings.Name) == null)
				{
					Set(PositionSettings.Name, new PositionSettings());
				}

				// Ensure existence of editor settings property set
				if (m_lstProperties.Find(x => x.Name == EditorSettings.Name) == null)
				{
					Set(EditorSettings.Name, new EditorSettings());
				}

				// Ensure existence of survey settings property set
				if (m_lstProperties.Find(x => x.Name == SurveySettings.Name) == null)
				{
					Set(SurveySettings.Name, new SurveySettings());
				}

				// Ensure existence of dropbox settings property set
				if (m_lstProperties.Find(x => x.Name == DropBoxSettings.Name) == null)
				{
					Set(DropBoxSettings.Name, new DropBoxSettings());
				}

				// Ensure existence of disto settings property set
				if (m_lstProperties.Find(x => x.Name == DistoSettings.Name) == null)
				{
					Set(DistoSettings.Name, new DistoSettings());
				}

                // Ensure existence of webmapserver settings property set
                if (m_lstProperties.Find(x => x.Name == WebMapServerSettings.Name) == null)
                {
                    Set(WebMapServerSettings.Name, new WebMapServerSettings());
                }

			}
			catch (Exception ex)
			{
                log.Error(ex);
			}
		}

		public void Save()
		{
			try
			{
				// The formatter serializes this manager through GetObjectData, nested groups
				// included.
				BinaryFormatter formatter = new BinaryFormatter();

				// write to temporary file
				string strTemporaryFile = File.Replace(Path.GetExtension(File), ".tmp");
				// The temporary name replaces the extension text in the path, e.g.
				// "/data/zeno/settings.dat" becomes "/data/zeno/settings.tmp". Writing there first
				// means a failure during serialization leaves the existing settings file
				// untouched.
				using(FileStream stream = global::System.IO.File.Create(strTemporaryFile))
				{
					formatter.Serialize(stream, this);
				}

                // immediately replace the wall file with the new temporary file 
                // which is complete and has no exception.
                global::System.IO.File.Copy(strTemporaryFile, File, true);
                global::System.IO.File.Delete(strTemporaryFile); // Can't do a MOVE because WM6 device is buggy.
			}
			catch (Exception ex)
			{
                // Failures are only logged and Save returns normally, so callers cannot tell
                // whether the settings reached disk.
                log.Error(ex);
			}
		}

		/// <summary>
		/// Delegates entirely to PropertySet, so the saved data is exactly what the base class
		/// writes; the protected constructor reads it back during Load.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}
		#endregion
	}
}
