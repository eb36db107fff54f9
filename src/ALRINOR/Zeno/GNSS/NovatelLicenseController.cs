/*
 * Installs license authorisation codes on the connected receiver, from text the user enters or
 * from selected files. AddLicense and OnFilesSelected hand the work to a thread-pool task.
 * AddLicenseSync extracts the codes with a regex, or takes the whole text as one code, validates
 * each one, sends valid codes to the device and collects one result entry per code. Start,
 * progress and finish are reported through events, and the guarded raise helpers keep subscriber
 * exceptions out of the worker. A single progress token, created in the constructor, is passed to
 * every add and forwards its changes to both progress events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GNSS;

using log4net;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.SurveyEngines;
using System.Threading.Tasks;
using System.IO;
using System.Text.RegularExpressions;
using Strings = ALRINOR.Zeno.SurveyEngines.Strings;
using Resource = ALRINOR.Zeno.SurveyEngines.Resource;

namespace ALRINOR.Zeno.GNSS
{
    public class NovatelLicenseController : IFileSelectionController, ILicenseFileController
    {
        /// <summary>
        /// Created once and passed to every device.AddAuthCode call.
        /// </summary>
        private readonly IProgressTransaction         m_progressTransaction;
        /// <summary>
        /// Log stuff
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Shown file endings for <see cref="IFileSelectionController"/>
        /// </summary>
        private readonly string[]                     m_visibleFileEndings                = new[] { "key" };
        /// <summary>
        /// Finds each "AuthCode" label, skips any non-colon text up to the colon, then any spaces
        /// or double quotes, and captures the run of capitals, digits and commas that follows. For
        /// AuthCode: "A1B2C3,D4E5F6,G7H8I9,J0K1L2,M3N4O5,X", group 1 is
        /// A1B2C3,D4E5F6,G7H8I9,J0K1L2,M3N4O5,X. The capture may be empty, and an empty capture
        /// then fails Validate.
        /// </summary>
        private readonly Regex                        LICENSE_AUTH_CODE_REGEX             = new Regex(@"AuthCode[^:]*:[ ""]+([A-Z0-9,]*)", RegexOptions.Multiline | RegexOptions.Singleline);

        public NovatelLicenseController()
        {
            // ProgressChanged is forwarded to both the license and the file-selection progress
            // events, so subscribers of either one see the device's progress.
            this.m_progressTransaction = new ProgressCancellationToken();
            this.m_progressTransaction.Title = this.ProgressInfoTitle;
            ((ProgressCancellationToken)this.m_progressTransaction).ProgressChanged += delegate( float f )
            {
                InvokeOnLicensesAddProgress(this.m_progressTransaction);
                InvokOnFilesSelectionProgress(this.m_progressTransaction);
            };

        }

        /// <summary>
        /// Each call appends exactly one entry to infos. It is a success after the device accepts
        /// the code, a failure if Validate rejects it, the exception's own message for
        /// NovatelDeviceException, or the generic failure text for any other exception.
        /// </summary>
        private void AddAuthCode(INovatelLicense device, List<ILicenseAddInfo> infos, String authCode)
        {
            try
            {
                // validate
                if (Validate(authCode))
                {
                    // Runs synchronously on the caller's thread, which here is the background
                    // task.
                    device.AddAuthCode(authCode, this.m_progressTransaction);
                    infos.Add(new LicenseAddInfo()
                    {
                        Error = false,
                        Info = null,
                        Message = Strings.AuthCodeSetSuccessfully
                    });
                }
                else
                {
                    infos.Add(new LicenseAddInfo()
                    {
                        Error = true,
                        Info = null,
                        Message = Strings.AuthCodeSetFailed
                    });
                }
            }
            catch (ALRINOR.Zeno.GNSS.NovatelDeviceException exc)
            {
                log.Debug( exc.Message, exc );
                infos.Add(new LicenseAddInfo()
                {
                    Error = true,
                    Info = null,
                    Message = exc.Message
                });
            }
            catch (Exception exc)
            {
                log.Debug(exc.Message, exc);
                infos.Add(new LicenseAddInfo()
                {
                    Error = true,
                    Info = null,
                    Message = Strings.AuthCodeSetFailed
                });
            }
        }

        #region ILicenseFileController

        public void AddLicense(string licenseText)
        {
            // Returns at once; results arrive only through OnLicensesAddStarted and
            // OnLicensesAddFinished, raised from a thread-pool thread.
            Task.Run ( () => { AddLicenseSync(licenseText); });
        }

        private void AddLicenseSync(string licenseText)
        {
            // Started is always raised and Finished always follows it. The list is empty when the
            // current device is not INovatelLicense or the text is null.
            this.InvokeOnLicensesAddStarted();

            var list = new List<ILicenseAddInfo>();
            if ( GNSSMeasurementEngine.Device is INovatelLicense)
            {
                var device = GNSSMeasurementEngine.Device as INovatelLicense;
                // handle std format
                if (licenseText != null)
                {
                    var matches = LICENSE_AUTH_CODE_REGEX.Matches(licenseText);
                    // Several matches mean several codes, each validated and sent in text order;
                    // with no match, the whole text is tried as one code.
                    if (matches.Count > 0)
                    {
                        // new stdfile
                        foreach (var match in matches)
                        {
                            var authCode = ((Match)match).Groups[1].Value;
                            AddAuthCode(device, list, authCode);
                        }
                    }
                    else
                    {
                        // assume single line
                        AddAuthCode(device, list, licenseText);
                    }
                }
            }

            this.InvokeOnLicensesAddFinished(list);
        }

        /// <summary>
        /// A code must split on commas into at least six parts, and each of the first five parts
        /// must be exactly six characters long; parts from the sixth on are not checked.
        /// "AAAAAA,BBBBBB,CCCCCC,DDDDDD,EEEEEE,X" passes, while a code with only five parts, or
        /// with a five-letter first part, fails. A null text throws.
        /// </summary>
        public bool Validate(string licenceText)
        {
            var c = licenceText.Split(',');
            if (c.Length >= 6)
            {
                return c.Take(5).All(item => item.Length == 6);
            }
            return false;
        }
        public string GetLicenseOnlineTitle
        {
            get
            {
                return Strings.AuthCodeGetOnlineTitle;
            }
        }

        public string GetLicenseOnlineDescription
        {
            get
            {
                return Strings.AuthCodeGetOnlineDescription;
            }
        }

        public string EnterLicenseKeyTitle
        {
            get
            {
                return Strings.AuthCodeEnterKeyTitle;
            }
        }
        public string EnterLicenseKeyDescription
        {
            get
            {
                return Strings.AuthCodeEnterKeyDescription;
            }
        }

        public string BrowseLicenseFileTitle
        {
            get
            {
                return Strings.AuthCodeBrowseFileTitle;
            }
        }
        public string BrowseLicenseFileDescription
        {
            get
            {
                return Strings.AuthCodeBrowseFileDescription;
            }
        }

        public string ShowLicenseTitle
        {
            get
            {
                return "";
            }
        }
        public string ShowLicenseDescription
        {
            get
            {
                return "";
            }
        }

        public ProductType ProductType
        {
            get { return default(ProductType); }
            set { }
        }

        /// <summary>
        /// Defines the file endings that will be highlighted in <see cref="IFileSelectionController"/>
        /// </summary>
        public string[] VisibleFileEndings { get { return this.m_visibleFileEndings; } }

        public event LicenseFileControllerEvents.OnLicenseAddStartedEventHandler OnLicensesAddStarted;

        public event LicenseFileControllerEvents.OnLicenseAddProgressEventHandler OnLicensesAddProgress;

        public event LicenseFileControllerEvents.OnLicenseAddFinishedEventHandler OnLicensesAddFinished;

        /// <summary>
        /// Gets the progress info title.
        /// </summary>
        public string ProgressInfoTitle
        {
            // Also assigned as the progress token's title in the constructor.
            get { return AppCore.Strings.SetLicenseTitle; }
        }

        public int IconId
        {
            get { return Resource.Drawable.ic_licensing_light; }
        }

        #endregion

        #region IFileSelectionController

        /// <summary>
        /// Only the selected path itself is offered for deletion.
        /// </summary>
        public string[] GetFilesToDelete(string path)
        {
            return new[] { path };
        }

        public void Cancel()
        {
            //cancellation not supported
        }

        public void OnDataItemAdded(string path, ISelectableItemViewModel item)
        {

        }

        public string[] OnVisibleFilesSelected(string[] filePaths)
        {
            log.Debug("does not request new files");
            //No more files
            return null;
        }

        /// <summary>
        /// Each existing file is read whole and run through AddLicenseSync. Every file therefore
        /// raises its own Started/Finished pair inside one FilesSelectionStarted/Finished bracket.
        /// Paths that don't exist are skipped without producing any result entry.
        /// </summary>
        public void OnFilesSelected(string[] layerFilePathes)
        {
            Task.Run ( () => {
                if (this.OnFilesSelectionStarted != null)
                {
                    this.OnFilesSelectionStarted();
                }
                foreach (var path in layerFilePathes)
                {
                    if (File.Exists(path))
                    {
                        AddLicenseSync(File.ReadAllText(path));
                    }
                }
                if (this.OnFilesSelectionFinished != null)
                {
                    this.OnFilesSelectionFinished();
                }
            });
        }

        public event FileSelectionControllerEvents.OnFilesSelectionStartedEventHandler OnFilesSelectionStarted;

        public event FileSelectionControllerEvents.OnFilesSelectionFinishedEventHandler OnFilesSelectionFinished;

        public event FileSelectionControllerEvents.OnFilesSelectionErrorEventHandler OnFilesSelectionError;

        public event FileSelectionControllerEvents.OnFilesSelectionProgressEventHandler OnFilesSelectionProgress;

        public event FileSelectionControllerEvents.OnFilesSelectionCanceledEventHandler OnFilesSelectionCanceled;

        #endregion




        #region save raise events when an attached methodthrows an exception

        /// <summary>
        /// Each raise helper copies the event to a local before the null check, so a handler
        /// removed by another thread in between can't cause a call on null. An exception from a
        /// handler stops the remaining handlers of that event and is logged at debug level instead
        /// of reaching the worker.
        /// </summary>
        protected virtual void InvokOnFilesSelectionProgress(IProgressTransaction progress)
        {
            try
            {
                var evnt = OnFilesSelectionProgress;
                if (evnt != null)
                {
                    evnt.Invoke(progress);
                }
            }
            catch (Exception exc)
            {
                log.Debug(exc.Message, exc);
            }
        }
        protected virtual void InvokeOnLicensesAddStarted()
        {
            try
            {
                var evnt = OnLicensesAddStarted;
                if (evnt != null)
                {
                    evnt.Invoke();
                }
            }
            catch (Exception exc)
            {
                log.Debug(exc.Message, exc);
            }
        }

        protected virtual void InvokeOnLicensesAddProgress(IProgressTransaction progress)
        {
            try
            {
                var evnt = OnLicensesAddProgress;
                if (evnt != null)
                {
                    evnt.Invoke(progress);
                }
            }
            catch (Exception exc)
            {
                log.Debug(exc.Message, exc);
            }
        }

        protected virtual void InvokeOnLicensesAddFinished(IEnumerable<ILicenseAddInfo> addedInfos)
        {
            try
            {
                // Receives the entries collected in AddLicenseSync, one per attempted code.
                LicenseFileControllerEvents.OnLicenseAddFinishedEventHandler evnt = OnLicensesAddFinished;
                if (evnt != null)
                {
                    evnt.Invoke(addedInfos);
                }
            }
            catch (Exception exc)
            {
                log.Debug(exc.Message, exc);
            }
        }

        #endregion
    }
}
