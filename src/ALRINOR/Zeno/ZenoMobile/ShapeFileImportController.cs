/*
 * Imports shapefiles, picked directly or inside zip archives, into the project folder and adds
 * them to the map. OnFilesSelected gathers each .shp with its sibling files and copies them under
 * unique names. It then sorts them by whether their .prj matches the project's coordinate system.
 * When none differ, the layers are inserted at once. Otherwise a confirmation dialog and a
 * spatial-reference view run first, and the messenger reply goes to OnNotificationMessage. That
 * reply either just writes .prj files or starts a worker thread that writes them, reprojects each
 * file in a transaction and inserts the layers. Cancel signals the shared progress token;
 * AbortTransaction then waits for the worker, aborts any open transaction and deletes the copied
 * files and layers.
 */
using ALRINOR.SystemUtilities;
using ALRINOR.Zeno;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.DataExchange;
using ALRINOR.Zeno.DataSources;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Map;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.SurveyEngines;
using ALRINOR.Zeno.Utilities;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace ALRINOR.Zeno.ZenoMobile
{
	public class ShapeFileImportController : ILayerImportController, IFileSelectionController, IFileSelectionControllerEvents, ICloudStorageFileSelectionController
	{
		protected static log4net.ILog log = log4net.LogManager.GetLogger(
			System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		#region Constant
		private const string c_strExtPrj = ".prj";
		private const string c_strExtShp = ".shp";
		#endregion Constant

		#region Fields
		private readonly IZenoMobileApplication m_app;
		/// <summary>
		/// Endings appended to a shapefile's base name, dot included, to find its siblings;
		/// "shp.xml" yields name.shp.xml.
		/// </summary>
		private readonly string[] m_shapeFileEndings = new[] { "cpg", "dbf", "prj", "shp", "shx", "sbn", "sbx", "shp.xml" };
		/// <summary>
		/// The sibling endings plus "zip"; a selected path is processed only if it ends with one of
		/// these.
		/// </summary>
		private readonly string[] m_processingFileEndings = new[] { "cpg", "dbf", "prj", "shp", "shx", "sbn", "sbx", "shp.xml", "zip" };
		/// <summary>
		/// Only .shp and .zip entries are offered for selection.
		/// </summary>
		private readonly string[] m_visibleFileEndings = new[] { "shp", "zip" };
		private readonly string m_strDirSep = Path.DirectorySeparatorChar.ToString();
		/// <summary>
		/// True when any copied .shp lacked a .prj. It picks the dialog message and the reference
		/// the spatial-reference view starts from.
		/// </summary>
		private bool m_bFoundShpWithoutPrj;
		/// <summary>
		/// Clones of the project's reference and transformation, snapshotted in OnFilesSelected and
		/// used for every IsEqual comparison.
		/// </summary>
		private IClone m_cloneProjDatumTrans;
		private IClone m_cloneProjSpatialRef;
		private IDatumTransformation m_datumTransProject;
		private IDatumTransformation m_datumTransSelected;
		/// <summary>
		/// Copied destination .shp paths, grouped by whether they match the project, need a .prj
		/// written, or need reprojection.
		/// </summary>
		private List<string> m_lstShpFilesSameCoordSys;
		private List<string> m_lstShpFilesToCreatePrj;
		private List<string> m_lstShpFilesToReproject;
		/// <summary>
		/// Source-to-destination pairs for every copied file. CleanUp and SortedInsertIntoMap
		/// derive layer names from the destinations.
		/// </summary>
		private List<KeyValuePair<string, string>> m_lstTotalCopyPaths;
		/// <summary>
		/// Subscription made just before the spatial-reference view opens; it is unsubscribed on
		/// the view's close message and disposed in OnSelectionFinished.
		/// </summary>
		private MvxSubscriptionToken m_mvxSubToken;
		private ISpatialReference m_spatialRefProject;
		private ISpatialReference m_spatialRefSelected;
		/// <summary>
		/// The transaction of the dataset currently being reprojected; AbortTransaction aborts it
		/// if it is still open.
		/// </summary>
		private ITransaction m_transaction;
		private IProgressTransaction m_progressToken;
		/// <summary>
		/// The reprojection worker; AbortTransaction joins it before cleaning up.
		/// </summary>
		private Thread m_workerThread;
		#endregion Fields
		public event FileSelectionControllerEvents.OnFilesSelectionErrorEventHandler OnFilesSelectionError;
		public event FileSelectionControllerEvents.OnFilesSelectionFinishedEventHandler OnFilesSelectionFinished;
		public event FileSelectionControllerEvents.OnFilesSelectionProgressEventHandler OnFilesSelectionProgress;
		public event FileSelectionControllerEvents.OnFilesSelectionStartedEventHandler OnFilesSelectionStarted;
		public event FileSelectionControllerEvents.OnFilesSelectionCanceledEventHandler OnFilesSelectionCanceled;

		#region Constructor

		/// <summary>
		/// Every progress change on the token is forwarded to OnFilesSelectionProgress, whether the
		/// token was passed in or created here.
		/// </summary>
		public ShapeFileImportController(IProgressTransaction token = null)
		{
			m_progressToken = (token ?? new ProgressCancellationToken());
			m_progressToken.ProgressChanged += f => InvokeOnFileSelectionProgress(m_progressToken);
			m_app = (IZenoMobileApplication)ZenoApp.GetInstance();
		}

		#endregion Constructor

		#region Private Methods

		/// <summary>
		/// For each copied destination, removes the map layer named like the file without its
		/// extension, then deletes the file. Siblings share one name, so the lookup runs once per
		/// sibling. Each item has its own try, so one failure does not stop the rest.
		/// </summary>
		private void CleanUp()
		{
			try
			{
				log.Debug("removing layers: " + string.Join("; ",
					m_lstTotalCopyPaths.Select(item => Path.GetFileNameWithoutExtension(item.Value)).Distinct()));

				foreach (var item in m_lstTotalCopyPaths.ToList())
				{
					try
					{
						ILayer layer = null;
						var layerName = Path.GetFileNameWithoutExtension(item.Value);
						if ((layer = m_app.Project.Layers.FirstOrDefault(i => i.Name == layerName)) != null)
						{
							m_app.Map.RemoveLayer(layer);
						}
						if (File.Exists(item.Value))
						{
							File.Delete(item.Value);
						}
						log.Debug("removed layer " + layerName);
					}
					catch (Exception e) { log.Error(e); }
				}
			}
			catch (Exception e) { log.Error(null, e); }
		}


		/// <summary>
		/// Checks for cancellation before each copy and creates missing directories. On any
		/// failure, cancellation included, every destination in the list is deleted and the
		/// exception is rethrown. GetLayerCopyPaths only plans names that are not yet in the
		/// workspace, so no existing file is touched.
		/// </summary>
		private void CopyFiles(List<KeyValuePair<string, string>> sourceDestination)
		{
			try
			{
				foreach (var pair in sourceDestination)
				{
					m_progressToken.ThrowIfCancellationRequested();
					var directoryPath = Path.GetDirectoryName(pair.Value);
					if (!string.IsNullOrWhiteSpace(directoryPath) && !Directory.Exists(directoryPath))
					{
						Directory.CreateDirectory(directoryPath);
					}
					FileOperation.CopyFile(pair.Key, pair.Value);
				}
			}
			catch (Exception)
			{
				foreach (var pair in sourceDestination)
				{
					if (File.Exists(pair.Value))
					{
						File.Delete(pair.Value);
					}
				}
				throw;
			}
		}

		/// <summary>
		/// Writes the selected reference as WKT for the first listed shapefile only, then copies
		/// that file for the rest. For example, a.shp and b.shp give a written a.prj and a b.prj
		/// copied from it. Errors are logged, not rethrown, so reprojection still runs.
		/// </summary>
		private void CreateEsriPrjFiles()
		{
			try
			{
				if (m_lstShpFilesToCreatePrj.Count > 0)
				{
					string strFirstPrj = "";
					var count = m_lstShpFilesToCreatePrj.Count();
					for (int i = 0; i < count; i++)
					{
						var shpFile = m_lstShpFilesToCreatePrj[i];
						string newPrjFile = Path.GetDirectoryName(shpFile) + m_strDirSep + Path.GetFileNameWithoutExtension(shpFile) + c_strExtPrj;
						if (i == 0)
						{
							strFirstPrj = newPrjFile;
							CoordUtil.ConvertAlrinorSpatialReferenceToWkt(m_spatialRefSelected, newPrjFile);
						}
						else
						{
							File.Copy(strFirstPrj, newPrjFile, true);
						}
					}
				}
			}
			catch (Exception e) { log.Error(null, e); }
		}

		/// <summary>
		/// On OK, the spatial-reference view is seeded with serialized strings. Without a .prj it
		/// uses the project's reference and transformation; otherwise it uses the reference read
		/// from a .prj and that reference's default transformation. The messenger subscription is
		/// made before the view opens, so its close message reaches OnNotificationMessage. Any
		/// other result removes the copied files and reports cancellation.
		/// </summary>
		private void DiffSpatialRefInfoDialog_OnClosed(DialogViewResult result)
		{
			if (result == DialogViewResult.OK)
			{
				var navBundle = new MvxBundle();
				var project = m_app.Project;
				string strSpatialReferenceName = "";
				string strDatumTransformationName = "";
				ISpatialReferenceFactory spatialReferenceFactory = new SpatialReferenceFactoryClass();
				if (m_bFoundShpWithoutPrj)
				{
					strSpatialReferenceName = spatialReferenceFactory.SaveSpatialReferenceToString(project.SpatialReference);
					if (project.DatumTransformation != null)
					{
						strDatumTransformationName = spatialReferenceFactory.SaveDatumTransformationToString(project.DatumTransformation);
					}
				}
				else
				{
					strSpatialReferenceName = spatialReferenceFactory.SaveSpatialReferenceToString(m_spatialRefSelected);
					var datumTransformation = CoordUtil.GetDefaultDatumTransformation(m_spatialRefSelected);
					if (datumTransformation != null)
					{
						strDatumTransformationName = spatialReferenceFactory.SaveDatumTransformationToString(datumTransformation);
					}
				}
				navBundle.Data.Add("SpatialReference", strSpatialReferenceName);
				navBundle.Data.Add("DatumTransformation", strDatumTransformationName);

				m_mvxSubToken = Mvx.Resolve<IMvxMessenger>().Subscribe<MvxNotificationMessage>(OnNotificationMessage);

				Framework.MvxExtensions.ShowViewModel<SpatialReferenceViewModel>(navBundle);
			}
			else
			{
				CleanUp();
				InvokeOnFilesSelectionCanceled();
			}
		}

		/// <summary>
		/// Runs on the worker thread. The .prj files are written before the shapefiles are opened
		/// for reprojection, and exceptions are logged so none escape the thread.
		/// </summary>
		private void DoReprojection()
		{
			try
			{
				CreateEsriPrjFiles();
				ReprojectShapeFiles();

			}
			catch (Exception exception)
			{
				log.Error(null, exception);
			}
		}

		/// <summary>
		/// Plans a destination for every source at workSpaceDir plus the file name, so workSpaceDir
		/// has to end with a separator. On a clash with an already planned path or a base name in
		/// the workspace, n is added to the base. For example, with roads.shp in the workspace,
		/// roads.shp and roads.dbf become roads1.shp and roads1.dbf, so the siblings stay paired.
		/// </summary>
		private List<KeyValuePair<string, string>> GetLayerCopyPaths(string[] layerFilePathes, string workSpaceDir)
		{
			var lstSourceDestination = new List<KeyValuePair<string, string>>();

			var lstDestination = new List<string>();
			var destinationHash = new HashSet<string>();
			var hashFileSystemEntriesNames = new HashSet<string>();

			foreach (var di in Directory.GetFiles(workSpaceDir))
			{
				hashFileSystemEntriesNames.Add(Path.GetFileNameWithoutExtension(di));
			}

			foreach (string file in layerFilePathes)
			{
				int n = 0;
				string newFileName = Path.GetFileName(file);
				string newLayerName = Path.GetFileNameWithoutExtension(file);
				var ext = Path.GetExtension(file);

				string destination = workSpaceDir + newFileName;
				var fileSystemName = newLayerName;
				while (destinationHash.Contains(destination) || hashFileSystemEntriesNames.Contains(fileSystemName))
				{
					n++;
					fileSystemName = newLayerName + n;
					destination = workSpaceDir + fileSystemName + ext;
				}
				lstDestination.Add(destination);
				destinationHash.Add(destination);
			}

			// Pairs are built by index, so output order matches input order.
			for (int n = 0; n < layerFilePathes.Length; n++)
			{
				lstSourceDestination.Add(new KeyValuePair<string, string>(layerFilePathes[n], lstDestination[n]));
			}
			return lstSourceDestination;
		}

		/// <summary>
		/// These raisers log and swallow handler exceptions, so a subscriber cannot break the
		/// import flow.
		/// </summary>
		private void InvokeOnFileSelectionProgress(IProgressTransaction transaction)
		{
			try
			{
				if (OnFilesSelectionProgress != null)
					OnFilesSelectionProgress(transaction);
			}
			catch (Exception exception)
			{
				log.Error(exception.Message, exception);
			}
		}

		private void InvokeOnFilesSelectionCanceled()
		{
			try
			{
				if (OnFilesSelectionCanceled != null)
					OnFilesSelectionCanceled();
			}
			catch (Exception exception)
			{
				log.Error(exception.Message, exception);
			}
		}

		private void InvokeOnFileSelectedError(string message)
		{
			try
			{
				if (OnFilesSelectionError != null)
					OnFilesSelectionError(message);
			}
			catch (Exception exception)
			{
				log.Error(exception.Message, exception);
			}
		}

		/// <summary>
		/// Reacts only to the spatial-reference view's close message and unsubscribes at once.
		/// Parameters hold the dialog result, the chosen reference and an optional transformation,
		/// in that order. On OK the reference and transformation are stored; on any other result
		/// the copies are removed and cancellation is reported. Exceptions also trigger CleanUp.
		/// </summary>
		private void OnNotificationMessage(MvxNotificationMessage message)
		{
			try
			{
				if (message.Id == MvxNotificationMessage.MessageId.SelectSpatialReferenceViewClosed)
				{
					Mvx.Resolve<IMvxMessenger>().Unsubscribe<MvxNotificationMessage>(m_mvxSubToken);
					object[] parameters = message.Parameters as object[];
					var dialogViewResult = (DialogViewResult)parameters[0];
					if ((DialogViewResult.OK == dialogViewResult))
					{
						ISpatialReference spatialReference = null;
						if (message.Id == MvxNotificationMessage.MessageId.SelectSpatialReferenceViewClosed)
						{
							spatialReference = parameters[1] as ISpatialReference;
							m_spatialRefSelected = spatialReference;
						}

						m_datumTransSelected = parameters[2] as IDatumTransformation;

						IClone cloneRefSelected = (IClone)m_spatialRefSelected;
						IClone cloneDatTransSelected = m_datumTransSelected != null ? (IClone)m_datumTransSelected : null;

						// Reprojection is needed when the chosen reference differs from the
						// project's, or when a chosen transformation differs from the project's; a
						// null transformation alone does not force it.
						if (!cloneRefSelected.IsEqual(m_cloneProjSpatialRef)
							|| cloneDatTransSelected != null && !cloneDatTransSelected.IsEqual(m_cloneProjDatumTrans))
						{
							if (OnFilesSelectionStarted != null)
								OnFilesSelectionStarted();
							// Runs on its own thread so the caller is not blocked; it is kept so
							// AbortTransaction can join it.
							ThreadStart updateThreadStart = new ThreadStart(DoReprojection);
							var thread = new Thread(updateThreadStart);
							m_workerThread = thread;
							thread.Start();
							return;
						}
						else
						{
							// Same system as the project: only the missing .prj files are written
							// before the layers are added.
							CreateEsriPrjFiles();
							SortedInsertIntoMap();
							return;
						}
					}
					else
					{
						CleanUp();
						InvokeOnFilesSelectionCanceled();
					}
				}
			}
			catch (Exception e)
			{
				log.Error(null, e);
				CleanUp();
			}
		} //eom 

		/// <summary>
		/// Reports 100 percent, raises the finished event and disposes the messenger subscription.
		/// It is the final step of both SortedInsertIntoMap and AbortTransaction.
		/// </summary>
		private void OnSelectionFinished()
		{
			try
			{
				m_progressToken.Report(100f);
				if (OnFilesSelectionFinished != null)
					OnFilesSelectionFinished();
				// dispose sub should be save to call at any point
				if (m_mvxSubToken != null)
					m_mvxSubToken.Dispose();
			}
			catch (Exception exception)
			{
				log.Error(null, exception);
			}
		}

		/// <summary>
		/// Runs on the thread started by Cancel. It joins the worker first, unless it is that
		/// thread, so the transaction and files are not removed while reprojection still uses them.
		/// It always ends with OnSelectionFinished.
		/// </summary>
		private void AbortTransaction()
		{
			try
			{
				var worker = m_workerThread;
				if (worker != null && worker != Thread.CurrentThread)
					worker.Join();
				if (m_transaction != null && m_transaction.IsInTransaction())
					m_transaction.Abort();
				CleanUp();
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
			finally
			{
				OnSelectionFinished();
			}
		}

		/// <summary>
		/// Opens the project root as a shapefile workspace. For each file it checks for
		/// cancellation, shows indeterminate progress (-1) and opens the feature class; a failed
		/// open switches the error text to "not supported". It then assigns the selected reference
		/// as the data's current one, starts a transaction, projects using one of four cases and
		/// commits.
		/// </summary>
		private void ReprojectShapeFiles()
		{
			var strErr = Strings.LayerProjectionFailed;
			try
			{
				IWorkspaceFactory factory = (global::ALRINOR.Zeno.GeoDatabase.IWorkspaceFactory)new ShapefileWorkspaceFactoryClass();
				string folderPath = m_app.Project.GetPath(ProjectPathType.Root);
				IFeatureWorkspace ws = (IFeatureWorkspace)factory.OpenWorkspace(folderPath, null);

				ISpatialReference wgs84Geographic = CoordUtil.GetGeographicCoordinateSystemForWGS84();

				var isProjGeographic = trycast<IGeographicCoordinateSystem>.obj(m_spatialRefProject);
				var isSelectedGeographic = trycast<IGeographicCoordinateSystem>.obj(m_spatialRefSelected);
				foreach (var file in m_lstShpFilesToReproject)
				{
					m_progressToken.ThrowIfCancellationRequested();
					var layerName = Path.GetFileName(file);

					m_progressToken.Title = Strings.ProjectLayers;
					m_progressToken.Description = layerName;
					m_progressToken.Report(-1f);

					IFeatureClass featureClass;
					try
					{
						featureClass = ws.OpenFeatureClass(Path.GetFileNameWithoutExtension(layerName));
					}
					catch (System.Exception)
					{
						strErr = Strings.MsgFileNotSupported;
						throw;
					}

					IGeoDataset geoDataset = (IGeoDataset)featureClass;
					((IGeoDatasetEdit)geoDataset).SpatialReference = m_spatialRefSelected; // set the desired spatialreference
					int iProjDatum = m_spatialRefProject.Datum.Code;
					int iDatumFeatureClass = geoDataset.SpatialReference.Datum.Code;

					m_transaction = cast<ITransaction>.obj(geoDataset);
					m_transaction.Start();

					// Geographic WGS84 project, data on another datum: one step with the user's
					// transformation.
					if (isProjGeographic && iProjDatum == (int)alrinorDatumType.alrinorDatumWGS1984
						&& iDatumFeatureClass != (int)alrinorDatumType.alrinorDatumWGS1984)
					{
						geoDataset.Project(m_spatialRefProject, m_datumTransSelected);
					}
					else if (isProjGeographic && iProjDatum == (int)alrinorDatumType.alrinorDatumWGS1984)
					{
						// Geographic WGS84 project with data also on WGS84: one step with the
						// project's transformation.
						geoDataset.Project(m_spatialRefProject, m_datumTransProject);
					}
					else if (isSelectedGeographic && iDatumFeatureClass == (int)alrinorDatumType.alrinorDatumWGS1984)
					{
						// Geographic selected reference on WGS84 with a project that is not
						// geographic WGS84: one step with the project's transformation.
						geoDataset.Project(m_spatialRefProject, m_datumTransProject);
					}
					else
					{
						// SRS unterscheidet sich in datum und sonstigem
						if (m_datumTransSelected == null && iProjDatum == iDatumFeatureClass)
						{
							// No transformation was chosen and both datums match, so the project's
							// transformation is reused for the first step.
							m_datumTransSelected = m_datumTransProject;
						}
						// Two steps: the selected transformation brings the data into geographic
						// WGS84, then the project's transformation takes it to the project
						// reference.
						geoDataset.Project(wgs84Geographic, m_datumTransSelected);
						geoDataset.Project(m_spatialRefProject, m_datumTransProject);
					}
					// A cancelled run is not committed; its transaction stays open for
					// AbortTransaction to abort.
					if (!m_progressToken.IsCancellationRequested)
					{
						if (m_transaction.IsInTransaction())
							m_transaction.Commit();
					}
				}
				if (!m_progressToken.IsCancellationRequested)
					SortedInsertIntoMap();
			}
			catch (TransactionCanceledException)
			{
				//abort
				log.Debug("operation canceled");
				// Reached when ThrowIfCancellationRequested fires between files.
				CleanUp();
				InvokeOnFilesSelectionCanceled();
			}
			catch (Exception exception)
			{
				// strErr is either the generic projection failure or the unsupported-file text set
				// when a feature class would not open.
				InvokeOnFileSelectedError(strErr);
				CleanUp();
				log.Error(null, exception);
			}
		}

		/// <summary>
		/// Takes layer names from the copied .shp destinations and assigns each feature class the
		/// project's reference. The insert index comes from the shape type and the map's current
		/// layer positions, recomputed for every layer, so earlier inserts shift later ones. An
		/// index outside 0..NumLayers-1 appends instead.
		/// </summary>
		private void SortedInsertIntoMap()
		{
			try
			{
				var layers = m_lstTotalCopyPaths.Where(item => item.Value.EndsWith(c_strExtShp, StringComparison.OrdinalIgnoreCase))
						.Select(item => Path.GetFileNameWithoutExtension(item.Value)).Distinct().ToArray();
				// get all layers
				IWorkspaceFactory workspaceFactory = (global::ALRINOR.Zeno.GeoDatabase.IWorkspaceFactory)new ShapefileWorkspaceFactoryClass();
				var originalWorkspace = (IFeatureWorkspace)workspaceFactory.OpenWorkspace(
					m_app.Project.GetPath(ProjectPathType.Root), null);

				IMap map = m_app.Map;

				foreach (var layer in layers)
				{
					var featClass = originalWorkspace.OpenFeatureClass(layer);
					((IGeoDatasetEdit)featClass).SpatialReference = m_app.Project.SpatialReference;
					ILayer shpLayer = (global::ALRINOR.Zeno.Map.ILayer)new ShapefileLayerClass();
					((IFeatureLayer)shpLayer).FeatureClass = featClass;

					int[,] outMatrix = AppUtilities.GetFeatureLayerPositions(map);

					var iIndex = AppUtilities.GetFeatureLayerInsertIndex(featClass.ShapeType, outMatrix);
					if (iIndex < 0 || iIndex >= map.NumLayers)
					{
						map.AddLayer(shpLayer);
					}
					else
					{
						map.InsertLayer(iIndex, shpLayer);
					}
				}
			}
			catch (Exception exception)
			{
				log.Error(exception);
			}
			// Outside the try, so the finished event fires even when inserting fails.
			OnSelectionFinished();
		}
		#endregion Private Methods
		#region Private Helper Methods
		private void OnProgressChanged(float f)
		{
			InvokeOnFileSelectionProgress(m_progressToken);
		}
		/// <summary>
		/// Case-insensitive suffix match on the whole path, so "a.shp.xml" matches.
		/// </summary>
		private bool IsProcessingFile(string item)
		{
			return m_processingFileEndings.Any(x => item.EndsWith(x, StringComparison.OrdinalIgnoreCase));
		}
		/// <summary>
		/// Compares the extension without its dot. "a.shp.xml" gives "xml", which ends "shp.xml",
		/// so it is kept. Zip files found inside an archive are never kept.
		/// </summary>
		private bool IsUncompressedProcessingFile(string file)
		{
			return m_processingFileEndings.Any(ending =>
			{
				var extension = Path.GetExtension(file).Remove(0, 1);
				return ending.EndsWith(extension, StringComparison.OrdinalIgnoreCase) &&
					   !extension.Equals("zip", StringComparison.OrdinalIgnoreCase);
			});
		}
		#endregion Private Helper Methods
		/// <summary>
		/// Texts the cloud-storage selection UI shows for downloads, pauses, resumes and deletions.
		/// </summary>
		public string DownloadProgressMessage => Strings.LayerMessageDownloadLayerFiles;
		public string DownloadProgressTitle => Strings.LayerMessageDownloadProgress;
		public string FilesDeleteSuccessMessage => Strings.LayerMessageFilesDeleteSuccess;
		public string FilesDownloadSuccess => Strings.LayerMessageFilesDownloadedSuccess;
		public string FilesSelectedMessage => Strings.LayerMessageStartAddingFile;
		public string ResumeDownloadMessage => Strings.LayerMessageDownloadPausedMessage;
		public string ResumeDownloadTitle => Strings.LayerMessageDownloadPausedTitle;
		public string ResumedDownloadMessage => Strings.LayerMessageDownloadResumedMessage;
		public string ResumedDownloadTitle => Strings.LayerMessageDownloadResumedTitle;



		#region IFileSelectionController Members
		/// <summary>
		/// Copies the chosen shapefiles (and the shapefiles inside chosen zip files) with their
		/// sibling files into the project. Layers in the project's coordinate system are added at
		/// once; for the others, or when a .prj is missing, the user confirms the coordinate system
		/// first and the layers are reprojected.
		/// </summary>
		public void OnFilesSelected(string[] layerFilePathes)
		{
			try
			{
				// Per-selection state is reset, and the project's reference and transformation are
				// captured along with clones for comparison.
				m_lstShpFilesSameCoordSys = new List<string>();
				m_lstShpFilesToCreatePrj = new List<string>();
				m_lstShpFilesToReproject = new List<string>();
				m_bFoundShpWithoutPrj = false;
				m_spatialRefProject = m_app.Project.SpatialReference;
				m_datumTransProject = m_app.Project.DatumTransformation;
				m_cloneProjSpatialRef = cast<IClone>.obj(m_spatialRefProject);
				m_cloneProjDatumTrans = cast<IClone>.obj(m_datumTransProject);

				var lstSources = new List<string>();
				foreach (string file in layerFilePathes.Where(IsProcessingFile))
				{
					if (file.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
					{
						// Each archive is extracted into the app's cache directory, in a folder
						// named after it. Its subfolders are searched recursively.
						string strDir = Android.App.Application.Context.CacheDir.AbsolutePath + m_strDirSep + Path.GetFileNameWithoutExtension(file) + m_strDirSep;
						new CompressionEngine(m_progressToken).DecompressToDirectory(file, strDir, true);
						lstSources.AddRange(Directory.GetFiles(strDir, "*", SearchOption.AllDirectories).Where(IsUncompressedProcessingFile));
					}
					else if (file.EndsWith(c_strExtShp, StringComparison.OrdinalIgnoreCase))
					{
						// A picked .shp brings in whichever of its sibling files exist.
						lstSources.AddRange(GetFilesToDelete(file).Where(File.Exists));
					}
				}

				string workSpaceDir = m_app.Project.GetPath(ProjectPathType.Root);
				// Distinct drops paths gathered twice, such as the same .shp picked twice, before
				// destinations are planned.
				m_lstTotalCopyPaths = GetLayerCopyPaths(lstSources.Distinct().ToArray(), workSpaceDir);
				CopyFiles(m_lstTotalCopyPaths);

				foreach (string shpFile in m_lstTotalCopyPaths.Select(item => item.Value).Where(item => item.EndsWith(c_strExtShp, StringComparison.OrdinalIgnoreCase)))
				{
					string prjFile = Path.ChangeExtension(shpFile, c_strExtPrj);
					// A shapefile without a .prj needs both a written .prj and reprojection.
					if (!File.Exists(prjFile))
					{
						m_bFoundShpWithoutPrj = true;
						m_lstShpFilesToCreatePrj.Add(shpFile);
						m_lstShpFilesToReproject.Add(shpFile);
						continue;
					}
					ISpatialReference spatialRef = CoordUtil.ConvertWktToAlrinorSpatialReference(prjFile);
					if (spatialRef != null && m_cloneProjSpatialRef != null && m_cloneProjSpatialRef.IsEqual(cast<IClone>.obj(spatialRef)))
					{
						m_lstShpFilesSameCoordSys.Add(shpFile);
					}
					else
					{
						// The last differing reference that was read becomes the one offered to
						// the user; a null read keeps the previous value.
						m_spatialRefSelected = spatialRef ?? m_spatialRefSelected;
						m_lstShpFilesToReproject.Add(shpFile);
					}
				}

				// Everything already matches the project, so the layers go straight into the map.
				if (m_lstShpFilesToReproject.Count == 0)
				{
					SortedInsertIntoMap();
					return;
				}
				// Without any reference read from a .prj, the project's reference is offered.
				m_spatialRefSelected = m_spatialRefSelected ?? m_spatialRefProject;
				IDialogViewModel oViewModel = new ConfirmationDialogViewModel();
				((IDialogEvents)oViewModel).OnClosed += DiffSpatialRefInfoDialog_OnClosed;
				oViewModel.Title = Strings.Info;
				oViewModel.Message = m_bFoundShpWithoutPrj ? Strings.MsgNoCoordinateSystemInfo : Strings.MsgDifferentSpatialRef;
				// Continues in DiffSpatialRefInfoDialog_OnClosed when the dialog closes.
				MvxExtensions.ShowDialogViewModel(null, (MvxViewModel)oViewModel);
			}
			catch (TransactionCanceledException)
			{
				// Cancellation during extraction or copying lands here.
				CleanUp();
				InvokeOnFilesSelectionCanceled();
			}
			catch (Exception e)
			{
				log.Error(null, e);
				InvokeOnFileSelectedError(Strings.MsgFileNotSupported);
				CleanUp();
			}
		}

		public void OnDataItemAdded(IFile file, ISelectableItemViewModel item)
		{
		}

		public void OnDataItemAdded(IFolder folder, ISelectableItemViewModel item)
		{
		}

		public string[] VisibleFileEndings => m_visibleFileEndings;
		public string ProgressInfoTitle => Strings.ImportingLayers;
		public int IconId => Resource.Drawable.ic_zeno_Layers;
		#endregion IFileSelectionController Members


		#region ICloudStorageFileSelectionController Members
		public void OnDataItemAdded(string path, ISelectableItemViewModel item)
		{
		}

		/// <summary>
		/// Returns null: this controller never asks for more files.
		/// </summary>
		public string[] OnVisibleFilesSelected(string[] filePaths)
		{
			log.Debug("does not request new files");
			return null;
		}

		/// <summary>
		/// For a .shp, returns the path once per sibling ending; noExtension keeps the dot, so
		/// "/d/roads.shp" yields "/d/roads.cpg" up to "/d/roads.shp.xml". Any other path is
		/// returned alone.
		/// </summary>
		public string[] GetFilesToDelete(string path)
		{
			// filepath is a shape file
			if (path.EndsWith(c_strExtShp, StringComparison.OrdinalIgnoreCase))
			{
				string noExtension = path.Substring(0, path.LastIndexOf('.') + 1);
				return m_shapeFileEndings.Select(item => noExtension + item).ToArray();
			}

			return new[] { path };
		}
		#endregion ICloudStorageFileSelectionController Members


		/// <summary>
		/// Signals the shared token so the next cancellation check stops the copy or reprojection.
		/// AbortTransaction runs on a new thread so its join does not block the caller.
		/// </summary>
		public void Cancel()
		{
			try
			{
				log.Debug("Update has been aborted by the user. Layers will not be added to the map.");
				if (m_progressToken != null)
				{
					m_progressToken.Cancel();
				}
				ThreadStart ts = new ThreadStart(AbortTransaction);
				new Thread(ts).Start();
			}
			catch (Exception ex)
			{
				log.Error(ex);
			}
		}
	}// eoc 
}// namespace 
