/*
 * Talks to a remote update service over HTTP. It builds every request URL from one shared
 * query-parameter dictionary, downloads and parses an XML update response, and compares versions
 * to decide whether a newer release exists. It can also fetch release notes, licence files or the
 * update file itself. Set the identity properties or call Init first, because every request
 * carries whatever those properties hold at that moment. StartUpdateMonitoring polls on a timer
 * and raises UpdateAvailable, while StartDownloadingUpdateFile reports through DownloadProgress,
 * DownloadFinished and DownloadError.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using ALRINOR.Zeno.Framework;
using log4net;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.AppCore
{
  public abstract class MyWorldUpdateManagerBase : IUpdateManager, IUpdateManagerEvents
  {
    #region static members

    /// <summary>
    /// Base addresses for document downloads, licence keys and the update check. GetUrl replaces
    /// their query with the current parameters.
    /// </summary>
    protected static string DOC_URL = "https://updates.example/zlgs/ws/swupdate/docurl";
    protected static string KEY_URL = "https://updates.example/zlgs/ws/swupdate/keys";
    protected static string UPDATE_URL = "https://updates.example/zlgs/ws/swupdate/updtst";

    protected static ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    #endregion

    #region private members

    /// <summary>
    /// Keeps a reference to the timer that drives UpdateMonitoringJob for as long as monitoring
    /// runs.
    /// </summary>
    private Timer m_updateTimer;
    /// <summary>
    /// Set by StartUpdateMonitoring so later calls do not create a second timer; nothing shown
    /// resets it.
    /// </summary>
    private bool m_isUpdateThreadRunning;

    #endregion

    #region protected members

    /// <summary>
    /// Shared state of every request: each entry becomes part of the query string built by GetUrl,
    /// so changing an entry affects all later requests. The constructor seeds every key so the
    /// getters below never hit a missing key.
    /// </summary>
    protected readonly Dictionary<string, string> m_queryParameter = new Dictionary<string, string>();

    #endregion

    #region public members

    #region events

    public event UpdateManagerEvents.DownloadErrorEventArgs DownloadError;
    public event UpdateManagerEvents.UpdateEventargs UpdateAvailable;
    public event UpdateManagerEvents.DownloadFinishedEventArgs DownloadFinished;

    public event UpdateManagerEvents.ProgressEventArgs DownloadProgress;

    #endregion

    #region properties

    /// <summary>
    /// Write-only. Stores the service code for the component; for example, ZenoConnect_Android
    /// becomes "UPDZC_AD", and any unmapped value becomes an empty string.
    /// </summary>
    public UpdateCode ComponentName
    {
      set
      {
        m_queryParameter["c"] = ToComponentString(value);
      }
    }

    public string CurrentVersion
    {
      get { return m_queryParameter["v"]; }
      set { m_queryParameter["v"] = value; }
    }

    /// <summary>
    /// Setting the number also recomputes the "h" entry from the new number, so both entries change
    /// together.
    /// </summary>
    public string EquipmentNumber
    {
      get { return m_queryParameter["e"]; }
      set
      {
        log.Debug("EquipmentNumber:" + value);
        m_queryParameter["e"] = value;
        m_queryParameter["h"] = ZenoUtil.GenerateEquipmentNumberHash(EquipmentNumber);
      }
    }

    public string Language
    {
      get { return m_queryParameter["l"]; }
      set { m_queryParameter["l"] = value; }
    }

    public string DocumentId
    {
      get { return m_queryParameter["d"]; }
      set { m_queryParameter["d"] = value; }
    }

    #endregion

    #endregion

    #region constructor

    /// <summary>
    /// The keys must exist before the property getters and setters run, because the getters index
    /// the dictionary directly.
    /// </summary>
    protected MyWorldUpdateManagerBase()
    {
      //standard query parameters
      m_queryParameter.Add("e", "");
      m_queryParameter.Add("c", "");
      m_queryParameter.Add("v", "");
      m_queryParameter.Add("h", "");
      m_queryParameter.Add("l", "");
      m_queryParameter.Add("d", "");
      m_queryParameter.Add("a", "YOUR_APP_ID");

      //initialize with device defaults
      var currentCulture = System.Globalization.CultureInfo.CurrentUICulture;

      // Defaults used until Init or a caller supplies real values: version "1" and the UI
      // culture's two-letter language code, for example "de".
      CurrentVersion = "1";
      Language = currentCulture.TwoLetterISOLanguageName;
    }

    #endregion

    #region IUpdateManager
    public abstract void InstallUpdate(string path);

    /// <summary>
    /// Copies only the bundle entries that are present; absent ones keep their current values. The
    /// component name must be an UpdateCode member name, otherwise Enum.Parse throws.
    /// EquipmentNumber is set last, so its hash comes from the bundle value.
    /// </summary>
    public virtual void Init(IMvxBundle bundle)
    {
      if (bundle.Data.ContainsKey(BundleParameters.ApplicationVersion))
      {
        CurrentVersion = bundle.Data[BundleParameters.ApplicationVersion];
      }
      if (bundle.Data.ContainsKey(BundleParameters.Language))
      {
        Language = bundle.Data[BundleParameters.Language];
      }
      if (bundle.Data.ContainsKey(BundleParameters.ComponentName))
      {
        ComponentName =
          (UpdateCode)Enum.Parse(typeof(UpdateCode), bundle.Data[BundleParameters.ComponentName]);
      }
      if (bundle.Data.ContainsKey(BundleParameters.DocumentId))
      {
        DocumentId = bundle.Data[BundleParameters.DocumentId];
      }
      if (bundle.Data.ContainsKey(BundleParameters.EquipmentNumber))
      {
        EquipmentNumber = bundle.Data[BundleParameters.EquipmentNumber];
      }
    }

    /// <summary>
    /// Bundle keys that Init reads.
    /// </summary>
    public class BundleParameters
    {
      public static string ApplicationVersion = "ApplicationVersion";
      public static string Language = "Language";
      public static string ComponentName = "ComponentName";
      public static string EquipmentNumber = "EquipmentNumber";
      public static string DocumentId = "DocumentId";
    }
    #endregion

    #region public methods

    /// <summary>
    /// Fetches the licence for the product from the key service. LICENSE uses the
    /// ZenoConnect_Android code and LICENSE_EXTENDED the ZenoMobile_Android code. Any other product
    /// throws a plain Exception that passes out unwrapped.
    /// </summary>
    public string GetLicenceFile(ProductType product)
    {
      try
      {
        UpdateCode code;
        switch (product)
        {
          case ProductType.LICENSE:
            code = UpdateCode.ZenoConnect_Android;
            break;
          case ProductType.LICENSE_EXTENDED:
            code = UpdateCode.ZenoMobile_Android;
            break;
          default:
            throw new Exception("not supported product");
        }
        // The component parameter is swapped only for this request. The finally block restores the
        // previous value even when the request fails, so later update checks still use the
        // configured component.
        var previousComponent = m_queryParameter["c"];
        ComponentName = code;
        try
        {
          return GetResponse(GetUrl(KEY_URL));
        }
        finally
        {
          m_queryParameter["c"] = previousComponent;
        }
      }
      catch (WebException ex)
      {
        throw SetupMyWorldException(ex);
      }
    }

    /// <summary>
    /// Start update monitoring
    /// </summary>
    public void StartUpdateMonitoring()
    {
      // Repeated calls are ignored once monitoring has started.
      if (m_isUpdateThreadRunning)
      {
        return;
      }

      m_isUpdateThreadRunning = true;

      // The first check runs at once (zero due time) and then every 12 hours on a thread-pool
      // thread, so event handlers run off the UI thread.
      m_updateTimer = new Timer((state) =>
      {
          UpdateMonitoringJob();
      }, null, new TimeSpan(0, 0, 0, 0), new TimeSpan(0,12,0,0));
    }

    #endregion

    #region methods

    /// <summary>
    /// Timer callback. Any failure, including a missing connection, is only logged at debug level,
    /// so the timer keeps running. UpdateAvailable is raised only when a newer version is found.
    /// </summary>
    void UpdateMonitoringJob()
    {
      try
      {
        //get info
        log.Debug("checking for update");
        var updateResponse = GetUpdateResponse();
        if (IsUpdateAvailable(updateResponse))
        {
          log.Debug("update available");
          if (UpdateAvailable != null)
            UpdateAvailable(updateResponse);
        }
      }
      catch (Exception ex)
      {
        log.Debug(ex.Message);
      }
    }

    /// <summary>
    /// Synchronous check that, unlike the timer job, passes failures to the caller after mapping
    /// them with SetupMyWorldException.
    /// </summary>
    public bool IsUpdateAvailable()
    {
      try
      {
        return IsUpdateAvailable(GetUpdateResponse());
      }
      catch (Exception ex)
      {
        throw SetupMyWorldException(ex);
      }
    }

    /// <summary>
    /// A null response, an empty version or one equal to CurrentVersion means no update. Otherwise
    /// both versions are split at dots and parsed as integers, so a non-numeric part throws
    /// FormatException.
    /// </summary>
    protected bool IsUpdateAvailable(UpdateResponse response)
    {
      log.Debug("Current Version:" + CurrentVersion);
      if (response != null)
      {
        log.Debug("Server Version:" + response.Version);

        if (response.Version == CurrentVersion || string.IsNullOrWhiteSpace(response.Version))
        {
          return false;
        }
      }
      else
      {
        return false;
      }

      int[] newVersionParts = response.Version.Split('.').Select((item) => { return Int32.Parse(item); }).ToArray();
      int[] oldVersionParts = CurrentVersion.Split('.').Select((item) => { return Int32.Parse(item); }).ToArray();
      var isNew = false;
      // The shorter version is padded with zeros, then parts are compared from the left until one
      // differs. For example, server "2.1" and current "2.0.5" become [2,1,0] and [2,0,5]; the
      // second part, 1 > 0, marks it new. Server "2.0" against "2.0.1" stops at 0 < 1 and is not
      // new.
      var partCount = Math.Max(newVersionParts.Length, oldVersionParts.Length);
      newVersionParts = newVersionParts.Concat(Enumerable.Repeat(0, partCount - newVersionParts.Length)).ToArray();
      oldVersionParts = oldVersionParts.Concat(Enumerable.Repeat(0, partCount - oldVersionParts.Length)).ToArray();
      for (int i = 0; i < newVersionParts.Length; i++)
      {
        if (newVersionParts[i] > oldVersionParts[i])
        {
          isNew = true;
          break;
        }
        
        if (newVersionParts[i] < oldVersionParts[i])
        {
          break;
        }
      }
      // Even a newer version counts only when the server status is UpdateStatus.None.
      return response.Status == UpdateStatus.None && isNew;
    }

    /// <summary>
    /// Returns null when no update is available or the response has no notes id. Errors while
    /// fetching the notes are logged, not thrown, but the update check itself can throw.
    /// </summary>
    public string GetReleaseNotes()
    {
      string notes = null;
      var updateResponse = GetUpdateResponse();
      if (IsUpdateAvailable(updateResponse))
      {
        // Building the notes URL also stores the notes id in the "d" parameter.
        string updateUrl = GetReleaseNotesFileUrl(updateResponse);
        if (updateUrl == null)
        {
          return null;
        }
        log.Debug("update url:" + updateUrl);

        //startup download
        try
        {
          notes = GetResponse(updateUrl);
        }
        catch (Exception ex)
        {
          log.Debug(ex.Message, ex);
        }

        try
        {
          // If the first attempt yielded nothing, the notes are requested again in English.
          // Language then stays "en" for every later request of this instance.
          if (string.IsNullOrWhiteSpace(notes))
          {
            //try default language ennglish for this response
            Language = "en";
            notes = GetResponse(GetReleaseNotesFileUrl(updateResponse));
          }
        }
        catch (Exception ex2)
        {
          log.Debug(ex2.Message, ex2);
        }
      }
      return notes;
    }

    /// <summary>
    /// Does nothing if no update is available. Otherwise it starts an asynchronous download to
    /// downloadPath and returns at once, and results arrive only through the events.
    /// </summary>
    public void StartDownloadingUpdateFile(string downloadPath)
    {
      var updateResponse = GetUpdateResponse();
      if (IsUpdateAvailable(updateResponse))
      {
        WebClient webclient = new WebClient();
        webclient.DownloadFileCompleted += (sender, args) =>
        {
          // Success raises DownloadFinished with the target path; a failed download raises
          // DownloadError with the mapped exception.
          if (args.Error == null)
            InvokeOnCompleted(sender, args, downloadPath);
          else
          {
            InvokeOnDownloadError(sender, SetupMyWorldException(args.Error));
          }
        };

        webclient.DownloadProgressChanged += ProgressChanged;
        // GetUpdateFileUrl puts the response's document id into the "d" parameter before building
        // the URL.
        webclient.DownloadFileAsync(new Uri(GetUpdateFileUrl(updateResponse)), downloadPath);
      }
    }

    protected void InvokeOnCompleted(object sender, AsyncCompletedEventArgs e, string downloadPath)
    {
      if (DownloadFinished != null)
        DownloadFinished(downloadPath);
    }

    protected void InvokeOnDownloadError(object sender, Exception e)
    {
      if (DownloadError != null)
        DownloadError(e);
    }

    void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
    {
      if (DownloadProgress != null)
        DownloadProgress(e.ProgressPercentage);
    }

    /// <summary>
    /// Maps a WebException by HTTP status: 402 becomes MyWorldEquipmentNotRegisteredException, 404
    /// becomes MyWorldInvalidEquipmentException, and no response at all becomes
    /// MyWorldNoConnectionException. Any other status, such as 401, and any non-web exception are
    /// returned unchanged for the caller to throw.
    /// </summary>
    private Exception SetupMyWorldException(Exception ex)
    {
      var e1 = ex as WebException;
      if (e1 != null)
      {
        if (e1.Response != null)
        {
          ReturnCode code = (ReturnCode)((HttpWebResponse)e1.Response).StatusCode;
          switch (code)
          {
            case ReturnCode.EquipmentNotRegistered:
              return new MyWorldEquipmentNotRegisteredException("equipment not registered:" + EquipmentNumber, ex);

            case ReturnCode.InvalidEquipment:
              return new MyWorldInvalidEquipmentException("invalid equipment:" + EquipmentNumber, ex);
          }
        }
        else
        {
          return new MyWorldNoConnectionException("No response from server", ex);
        }
      }

      return ex;
    }

    /// <summary>
    /// Each pair is written as key=value followed by '&amp;', for example
    /// "e=123&amp;c=UPDZC_AD&amp;". A non-empty result therefore ends with '&amp;'. Values are
    /// appended exactly as stored.
    /// </summary>
    protected string GetQueryString(Dictionary<string, string> parameters)
    {
      //create query string
      var builder = new StringBuilder();
      foreach (var pair in parameters)
      {
        builder.Append(pair.Key);
        builder.Append('=');
        builder.Append(pair.Value);
        builder.Append('&');
      }

      return builder.ToString();
    }

    /// <summary>
    /// Reads the whole body as text and logs it at debug level.
    /// </summary>
    protected string GetResponse(string url)
    {
      using (var r = new StreamReader(GetResponseStream(url)))
      {
        var response = r.ReadToEnd();
        log.Debug("response: " + response);

        return response;
      }
    }

    protected Stream GetResponseStream(string url)
    {
      try
      {
        log.Debug("url: " + url);
        var request = (HttpWebRequest)WebRequest.Create(url);
        // Redirects are followed, at most two.
        request.AllowAutoRedirect = true;
        request.MaximumAutomaticRedirections = 2;
        WebResponse response = request.GetResponse();
        return response.GetResponseStream();
      }
      catch (WebException ex)
      {
        throw SetupMyWorldException(ex);
      }
    }

    /// <summary>
    /// Both URL builders overwrite the shared "d" entry, the same value that DocumentId exposes.
    /// </summary>
    protected string GetUpdateFileUrl(UpdateResponse response)
    {
      m_queryParameter["d"] = response.Docid;
      return GetUrl(DOC_URL);
    }

    protected string GetReleaseNotesFileUrl(UpdateResponse response)
    {
      // Returns null when the response has no notes id, leaving "d" unchanged.
      if (string.IsNullOrWhiteSpace(response.NotesId))
      {
        return null;
      }
      m_queryParameter["d"] = response.NotesId;
      return GetUrl(DOC_URL);
    }

    /// <summary>
    /// Calls the update service with the current parameters and deserializes the body as
    /// UpdateResponse under the XML root element RESPONSE. Malformed XML makes Deserialize throw.
    /// </summary>
    protected UpdateResponse GetUpdateResponse()
    {
      var ser = new XmlSerializer(typeof(UpdateResponse), new XmlRootAttribute("RESPONSE"));
      log.Debug("loading update resposne from url:" + UPDATE_URL);

      var strResponse = GetResponse(GetUrl(UPDATE_URL));
      log.Debug(strResponse);
      TextReader reader = new StringReader(strResponse);

      return (UpdateResponse)ser.Deserialize(reader);
    }

    /// <summary>
    /// UriBuilder keeps the scheme, host and path of the base address and replaces its query with
    /// the full parameter set.
    /// </summary>
    protected string GetUrl(string url)
    {
      var ub = new UriBuilder(url);
      var queryString = GetQueryString(m_queryParameter);
      ub.Query = queryString;
      return ub.ToString();
    }

    private string ToComponentString(UpdateCode code)
    {
      switch (code)
      {
        case UpdateCode.ZenoField_W7:
          return "UPDZF_W7";
        case UpdateCode.ZenoField_WEmbedded:
          return "UPDZF_WE";
        case UpdateCode.ZenoField_CE:
          return "UPDZF_WC";
        case UpdateCode.ZenoField_Android:
          return "UPDZF_AD";
        case UpdateCode.ZenoConnect_W7:
          return "UPDZC_W7";
        case UpdateCode.ZenoConnect_WEmbedded:
          return "UPDZC_WE";
        case UpdateCode.ZenoConnect_CE:
          return "UPDZC_WC";
        case UpdateCode.ZenoConnect_Android:
          return "UPDZC_AD";
        case UpdateCode.ZenoMobile_W7:
          return "UPDZM_W7";
        case UpdateCode.ZenoMobile_WEmbedded:
          return "UPDZM_WE";
        case UpdateCode.ZenoMobile_CE:
          return "UPDZM_WC";
        case UpdateCode.ZenoMobile_Android:
          return "UPDZM_AD";

        default:
          return "";
      }
    }

    #endregion

    #region types
    #region exceptions
    /// <summary>
    /// my world exception - equipment not registered
    /// </summary>
    public class MyWorldEquipmentNotRegisteredException : Exception
    {
      public MyWorldEquipmentNotRegisteredException()
      {
      }

      public MyWorldEquipmentNotRegisteredException(string message)
        : base(message)
      {
      }

      public MyWorldEquipmentNotRegisteredException(string message, Exception innerException)
        : base(message, innerException)
      {
      }

      protected MyWorldEquipmentNotRegisteredException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
      {
      }
    }

    /// <summary>
    /// my world exception - equipment is invalid
    /// </summary>
    public class MyWorldInvalidEquipmentException : Exception
    {
      public MyWorldInvalidEquipmentException()
      {
      }

      public MyWorldInvalidEquipmentException(string message)
        : base(message)
      {
      }

      public MyWorldInvalidEquipmentException(string message, Exception innerException)
        : base(message, innerException)
      {
      }

      protected MyWorldInvalidEquipmentException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
      {
      }
    }

    /// <summary>
    /// no maintance to check for update
    /// </summary>
    public class MyWorldNoMaintanceException : Exception
    { }

    /// <summary>
    /// no connection exception
    /// </summary>
    public class MyWorldNoConnectionException : Exception
    {
      public MyWorldNoConnectionException()
      {
      }

      public MyWorldNoConnectionException(string message)
        : base(message)
      {
      }

      public MyWorldNoConnectionException(string message, Exception innerException)
        : base(message, innerException)
      {
      }

      protected MyWorldNoConnectionException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
      {
      }
    }

    #endregion

    /// <summary>
    /// HTTP status codes from the service; SetupMyWorldException acts only on 402 and 404.
    /// </summary>
    protected enum ReturnCode
    {
      OK = 200,
      InvalidHash = 401,
      EquipmentNotRegistered = 402,
      InvalidEquipment = 404
    }

    /// <summary>
    /// XML shape of the update response. Dates are sent as yyyy-MM-dd strings and the status as an
    /// integer; the typed properties convert on access.
    /// </summary>
    public class UpdateResponse : IUpdateInfo
    {
      private static readonly string DATE_FORMAT = "yyyy-MM-dd";

      #region properties - raw

      [XmlElement("DESCRIPTION")]
      public string Description { get; set; }
      [XmlElement("DOCID")]
      public string Docid { get; set; }
      public DateTime Maintenance
      {
        get { return this.ToDate(this.MaintenanceValue); }
        set { this.MaintenanceValue = value.ToString(DATE_FORMAT); }
      }

      [XmlElement("MAINTENANCE")]
      public string MaintenanceValue { get; set; }

      [XmlElement("MESSAGE")]
      public string Message { get; set; }
      [XmlElement("NOTESID")]
      public string NotesId { get; set; }
      public DateTime Released
      {
        get { return this.ToDate(this.ReleasedValue); }
        set { ReleasedValue = value.ToString(DATE_FORMAT); }
      }

      [XmlElement("RELEASED")]
      public string ReleasedValue { get; set; }
      /// <summary>
      /// Any integer casts to UpdateStatus, including values with no named member.
      /// </summary>
      public UpdateStatus Status
      {
        get { return (UpdateStatus)this.StatusValue; }
        set { this.StatusValue = (int)value; }
      }

      [XmlElement("STATUS")]
      public int StatusValue { get; set; }
      [XmlElement("VERSION")]
      public string Version { get; set; }

      #endregion

      #region methods
      /// <summary>
      /// Returns DateTime.MinValue when the text is missing or not exactly in yyyy-MM-dd form,
      /// because TryParseExact leaves that value in result on failure.
      /// </summary>
      private DateTime ToDate(string date)
      {
        DateTime result = DateTime.MinValue;
        DateTime.TryParseExact(date, DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out result);
        return result;
      }
      #endregion
    }

    #endregion
  }
}
