/*
 * Imports a coordinate system dataset (.dat) in two steps. OnVisibleFilesSelected loads the chosen
 * .dat, collects the geoid model and grid transformation dataset names it refers to, then returns
 * and keeps that list. OnFilesSelected depends on the list: it loads the .dat again on a
 * background task, saves its coordinate systems and datum transformations into the catalogue, and
 * reports through the progress, finished or error events and a TRFSETDatImportedMessage. Cancel
 * acts on the progress token that this task creates.
 */
using ALRINOR.Zeno.CloudStorage;
using ALRINOR.Zeno.DataExchange;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.SpatialReferences;
using MvvmCross.Plugins.Messenger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using MvvmCross.Platform;

namespace ALRINOR.Zeno.SurveyEngines
{
    public class TRFSETImportSelectionController : IFileSelectionController, IFileSelectionControllerEvents
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Matched with a case-insensitive EndsWith and no dot, so any name ending in these three
        /// letters counts.
        /// </summary>
        private const string TRFSET_EXT = "dat";

        #region Fields

        private readonly string[] m_visibleFileEndings = new[] { TRFSET_EXT };

        private IFileTransferClient m_client;
        private readonly SpatialReferenceFactoryClass m_spatialRefFactory;
        private string[]   m_additionalFilesNames;
        private ProgressCancellationToken          m_progressToken;
        private INotificationManager m_NotificationManager;
        #endregion
        
        #region Constructors and Destructors

        public TRFSETImportSelectionController()
        {
            m_spatialRefFactory = new SpatialReferenceFactoryClass();
            m_NotificationManager = Mvx.Resolve<INotificationManager>();
        }

        #endregion

        #region Properties

        public string[] VisibleFileEndings { get { return m_visibleFileEndings; } }
        public string ProgressInfoTitle { get { return Strings.ImportingCoordinateSystem; } }

        public int IconId { get; private set; }
        #endregion

        #region IFileSelectionController

        public string[] OnVisibleFilesSelected(string[] filePaths)
        {
            InvokeOnFilesSelectionStarted();
            // First throws if no path ends in the extension, and that exception is not caught
            // here.
            var trsetfile = filePaths.First(item => item.EndsWith(TRFSET_EXT, StringComparison.InvariantCultureIgnoreCase));
            List<string> addfilenames = new List<string>();
            IAlrinorCrdSysDataset crdSys = new AlrinorCrdSysDatasetClass();
            crdSys.Load(trsetfile);
            ISpatialReference sprSys;
            var sprSysEnum = crdSys.GetSpatialReferences();
            while ((sprSys = sprSysEnum.Next()) != null)
            {
                // Only geoids of model type contribute a dataset name; other geoid types and a
                // missing geoid add nothing.
                IGeoid geoids = sprSys.Datum.Geoid;
                if (geoids != null)
                {
                    if (geoids.Type == alrinorGeoidModelType.alrinorGeoidModelTypeModel)
                    {
                        string strGeoidModelName = geoids.GeoidModel.Dataset;
                        // Names are kept in first-seen order without duplicates. For example, two
                        // systems sharing one geoid model add its name only once.
                        if (!addfilenames.Contains(strGeoidModelName))
                            addfilenames.Add(strGeoidModelName);
                    }
                }
                IDatumTransformation tf;
                var tfEnum = crdSys.GetDatumTransformations(sprSys.Datum);
                while ((tf = tfEnum.Next()) != null)
                {
                    // Transformations that are not grid based come back null from the cast and are
                    // skipped, as are grid-based ones with no model.
                    IGridBasedTransformation gtf = cast<IGridBasedTransformation>.obj(tf);
                    if (gtf != null && gtf.Model != null)
                    {
                        string strGridFileName = gtf.Model.Dataset;
                        if (!addfilenames.Contains(strGridFileName))
                            addfilenames.Add(strGridFileName);
                    }
                }
            }
            // Stored for OnFilesSelected, which reads its Length. If OnFilesSelected runs first,
            // the field is still null and the resulting exception reaches the error event.
            return m_additionalFilesNames = addfilenames.ToArray();
        }

        public void OnFilesSelected(string[] files)
        {
            var fileFoundInVSS = new Func<string, bool>(name => files.Any(item => item.EndsWith(name)));
            // All the work runs on a background task, so the events and the message are raised off
            // the calling thread and this method returns before the import ends.
            Task task = new Task(() =>
                {
                    try
                    {
                        // The dataset's coordinate systems join the recently used list of the
                        // catalogue, their datum transformations the sets of their datums.
                        IAlrinorCrdSysDataset crdSys = new AlrinorCrdSysDatasetClass();
                        crdSys.Load(files.First(item => item.EndsWith(TRFSET_EXT, StringComparison.InvariantCultureIgnoreCase)));
                        ISpatialReference sprSys;
                        var sprSysEnum = crdSys.GetSpatialReferences();
                        while ((sprSys = sprSysEnum.Next()) != null)
                        {
                            // Every system is saved into the root set, and each transformation
                            // into the set of that system's datum.
                            m_spatialRefFactory.GetSpatialReferenceSet("").SaveSpatialReference(sprSys);
                            IDatumTransformation tf;
                            var tfEnum = crdSys.GetDatumTransformations(sprSys.Datum);
                            while ((tf = tfEnum.Next()) != null)
                                m_spatialRefFactory.GetDatumTransformationSet(sprSys.Datum).SaveDatumTransformation(tf);
                        }

                        if (m_additionalFilesNames.Length > 0)
                        {
                            // The token is sized to the number of extra file names; for example,
                            // three names give a token of 3. From this point Cancel can reach it.
                            m_progressToken = new ProgressCancellationToken(m_additionalFilesNames.Length);
                            InvokeOnFileSelectionProgress(m_progressToken);
                            // The finished event and the import message fire on this path too.
                            InvokeOnFilesSelectedFinished();
                            Mvx.Resolve<IMvxMessenger>().Publish(new TRFSETDatImportedMessage(this));
                            return;
                        }
                        else {
                            // With no extra files, a single step is declared and completed at
                            // once.
                            m_progressToken = new ProgressCancellationToken(1);
                            InvokeOnFileSelectionProgress(m_progressToken);
                            m_progressToken.Advance(1);
                        }
                        // The message is published and finished is raised once, here.
                        m_progressToken.Clear();
                        // Here the message is published before the finished event; the other
                        // branch uses the reverse order.
                        Mvx.Resolve<IMvxMessenger>().Publish(new TRFSETDatImportedMessage(this));
                        InvokeOnFilesSelectedFinished();
                    }
                    catch (OperationCanceledException)
                    {
                        // Cancellation ends with the finished event, not the canceled or error
                        // event.
                        log.Warn("Transferring files canceled");
                        InvokeOnFilesSelectedFinished();
                    }
                    catch (Exception ex)
                    {
                        // Any other failure, such as files holding no .dat, is logged and its
                        // message is passed to the error event.
                        log.Error(ex);
                        InvokeOnFilesSelectedError(ex.Message);
                    }
                });
            task.Start();
        }

        public string[] GetFilesToDelete(string file)
        {
            return new[] { file };
        }
        public void Cancel()
        {
            // Has no effect until OnFilesSelected's task has created a token.
            if (m_progressToken != null)
                m_progressToken.Cancel();
        }

        public void OnDataItemAdded(string path, ISelectableItemViewModel item)
        {
        }

        #endregion
        #region Events

        public event FileSelectionControllerEvents.OnFilesSelectionStartedEventHandler OnFilesSelectionStarted;
        public event FileSelectionControllerEvents.OnFilesSelectionFinishedEventHandler OnFilesSelectionFinished;
        public event FileSelectionControllerEvents.OnFilesSelectionErrorEventHandler OnFilesSelectionError;
        public event FileSelectionControllerEvents.OnFilesSelectionProgressEventHandler OnFilesSelectionProgress;
        public event FileSelectionControllerEvents.OnFilesSelectionCanceledEventHandler OnFilesSelectionCanceled;

        #endregion
        #region Invoke event handlers

        /// <summary>
        /// Each Invoke helper copies the delegate before calling it and logs any handler exception
        /// at Debug level. A throwing subscriber therefore cannot abort the import task or send a
        /// successful import down the error path.
        /// </summary>
        protected virtual void InvokeOnFilesSelectionStarted()
        {
            var handler = OnFilesSelectionStarted;
            try
            {
                if (handler != null)
                    handler();
            }
            catch (Exception ex)
            {
                log.Debug(ex.Message, ex);
            }
        }

        protected virtual void InvokeOnFilesSelectedFinished()
        {

            var handler = OnFilesSelectionFinished;
            try
            {
                if (handler != null)
                    handler();
            }
            catch (Exception ex)
            {
                log.Debug(ex.Message, ex);
            }
        }

        protected virtual void InvokeOnFilesSelectedError(string errormessage)
        {
            var handler = OnFilesSelectionError;
            try
            {
                if (handler != null)
                    handler(errormessage);
            }
            catch (Exception ex)
            {
                log.Debug(ex.Message, ex);
            }
        }

        protected virtual void InvokeOnFileSelectionProgress(IProgressTransaction transaction)
        {
            var handler = OnFilesSelectionProgress;
            try
            {
                if (handler != null)
                    handler(transaction);
            }
            catch (Exception ex)
            {
                log.Debug(ex.Message, ex);
            }
        }
        #endregion


    }
}
