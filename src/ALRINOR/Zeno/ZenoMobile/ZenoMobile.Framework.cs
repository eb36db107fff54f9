/*
 * Saves and manages a map project kept in one directory. The directory holds the project file
 * prj.zmsys, a SQLite database gdb.zmsys, and subfolders for images, videos and observations. The
 * project file has three parts: an 11-byte Header, the Info property set written by
 * BinaryFormatter, and a Settings block at the offset the header records. Project.Save writes all
 * three to a temporary file and copies it over the project file, while Project.Load reads only the
 * parts it is asked for. Info and Settings are loaded lazily through private getters, together by
 * Open, and dropped by Close so the next access reads the file again. ProjectionEngine reprojects
 * the feature layers on a background thread, and Archive packs a cleaned copy of the project into
 * a compressed archive on a background task.
 */
namespace ALRINOR.Zeno.ZenoMobile
{
	#region Imports
	using System;
	using System.IO;
	using System.Linq;
	using System.Runtime.Serialization.Formatters.Binary;
	using System.Collections.Generic;
	using System.Threading;
	using System.Threading.Tasks;
	using log4net;
	using Android.Media;
	using Android.App;
	#endregion

	#region Project
	/// <summary>
	/// Public face of one project directory. Properties such as Name, Layers and SpatialReference
	/// forward to the lazily loaded Info and Settings. Layer edits save the project file at once,
	/// and the lifecycle calls Open, Close, Save, Delete and Archive raise the matching events.
	/// </summary>
	[Serializable]
	public class Project : Framework.IProject, Framework.IProjectEvents
	{
		#region classes
		#region Info
		/// <summary>
		/// Descriptive data of a project (name, description, dates, storage location) kept in one
		/// property set, so Save and Load write and read it as a single BinaryFormatter graph.
		/// </summary>
		internal class Info
		{
			#region static fields
            private const string NAME = "Name";
			private const string VERSION_NUMBER = "Version";
			private const string DESCRIPTION = "Description";
			private const string CREATION_DATE = "Created";
			private const string MODIFICATION_DATE = "Modified";
			private const string STORAGE_LOCATION = "Location";
			/// <summary>
			/// Written under the Version key into the property set on each Save.
			/// </summary>
			private const UInt16 sCurrentVersion = 1;
			#endregion

			#region properties
			public string Name
			{
				get { return m_Properties.Get(NAME) as string; }
				set { m_Properties.Set(NAME, value); }
			}

			public string Description
			{
				get { return m_Properties.Get(DESCRIPTION) as string; }
				set { m_Properties.Set(DESCRIPTION, value); }
			}

			/// <summary>
			/// The date and storage getters unbox the stored value, so if the set yields null for a
			/// key that was never set or loaded, the cast throws.
			/// </summary>
			public DateTime CreationDate
			{
				get { return (DateTime)m_Properties.Get(CREATION_DATE); }
				set { m_Properties.Set(CREATION_DATE, value); }
			}

			public DateTime ModificationDate
			{
				get { return (DateTime)m_Properties.Get(MODIFICATION_DATE); }
				set { m_Properties.Set(MODIFICATION_DATE, value); }
			}

			public SystemUtilities.StorageType StorageLocation
			{
                get { return (SystemUtilities.StorageType)m_Properties.Get(STORAGE_LOCATION); }
				set { m_Properties.Set(STORAGE_LOCATION, value); }
			}
			#endregion

			#region methods
			/// <summary>
			/// Stamps the modification date first, so each saved file carries the time of that
			/// save. Writes at the stream's current position, which Project.Save leaves just after
			/// the header.
			/// </summary>
			public void Save(FileStream fs)
			{
				// update the modification date
				ModificationDate = DateTime.Now;

				// serialize project
				var fmt = new BinaryFormatter();
				m_Properties.Set(VERSION_NUMBER, sCurrentVersion);
				fmt.Serialize(fs, m_Properties);
			}

			/// <summary>
			/// Replaces the whole property set with the one read at the stream's current position,
			/// so values set on this instance before the call are lost. Project.Load calls it right
			/// after Header.Load, which leaves the stream at byte 11.
			/// </summary>
			public void Load(FileStream fs)
			{
				// Only the types Save writes may be built: the property set, its properties, the storage
				// location and the holder that stands for a null value; the other values are primitives.
				var fmt = new BinaryFormatter { Binder = new Framework.AllowedTypesBinder(typeof(Framework.PropertySet), typeof(Framework.PropertySet.Property),
					typeof(SystemUtilities.StorageType), Type.GetType("System.UnitySerializationHolder")) };
				m_Properties = (Framework.IPropertySet)fmt.Deserialize(fs);
			}
			#endregion

			#region static methods
			/// <summary>
			/// Reads only the header and info of the project file at strFile, without its settings.
			/// A missing file or a bad header throws to the caller from FileStream or Header.Load.
			/// </summary>
			public static Info Load(string strFile)
			{
				// project object is needed in order to initialize prjInfo in Load()
				var prj = new Project(System.IO.Path.GetDirectoryName(strFile), null);
				// given its info here, the ProjectInfo getter below does not open the file a second time to read it
				prj.m_prjInfo = new Info();

				// read project info from the file
				using (FileStream fs = new FileStream(strFile, FileMode.Open, FileAccess.Read))
				{
					// check header
					var hdr = new Header();
					hdr.Load(fs);

					// read the project info
					prj.ProjectInfo.Load(fs);
				}
				// Returns the Info instance assigned above, now holding the deserialized
				// properties.
				return prj.ProjectInfo;
			}
			#endregion

			#region attributes
			/// <summary>
			/// Properties
			/// </summary>
			private ALRINOR.Zeno.Framework.IPropertySet m_Properties = new ALRINOR.Zeno.Framework.PropertySet();
            #endregion
		}
		#endregion

		#region Header
		/// <summary>
		/// Fixed 11-byte start of the project file: 3 marker bytes, the total file length as a
		/// 4-byte unsigned integer, and the offset of the settings block as another, both in
		/// BitConverter's platform byte order.
		/// </summary>
		internal class Header
		{
			#region static fields
			/// <summary>
			/// Marker every project file must begin with; Load compares each of the three bytes and
			/// rejects the file on any mismatch.
			/// </summary>
			static byte[] s_arrHeader = new byte[] { 0xAF, 0xFA, 0x34 }; // AF FA 34
			#endregion

			#region properties
			public uint SettingsOffset { get; set; }
			#endregion

			#region methods
			/// <summary>
			/// Always writes at position 0 and records the stream length at the time of the call,
			/// so Project.Save calls it twice. The first call reserves the 11 bytes, and the
			/// second, after the settings, records the final length and SettingsOffset. Rewriting
			/// the marker does not change the length, so a 500-byte file records 500.
			/// </summary>
			public void Save(FileStream fs)
			{
				// set position to zero
				fs.Seek(0, System.IO.SeekOrigin.Begin);

				// write header
				fs.Write(s_arrHeader, 0, s_arrHeader.Length);

				// write project file size
				fs.Write(BitConverter.GetBytes((uint)fs.Length), 0, 4);

				// write the settings offset value
				fs.Write(BitConverter.GetBytes(SettingsOffset), 0, 4);
			}
			/// <summary>
			/// Validates the header and leaves the stream at byte 11, where Info.Load expects the
			/// serialized property set. Throws a plain Exception on a wrong marker, or when the
			/// recorded length differs from the actual one, so a file cut short or appended to
			/// after saving is rejected.
			/// </summary>
			public void Load(FileStream fs)
			{
				byte[] buf = new byte[4];

				// set position to zero
				fs.Seek(0, System.IO.SeekOrigin.Begin);

				// read the project header
				fs.Read(buf, 0, 3);
				if (buf[0] != s_arrHeader[0] || buf[1] != s_arrHeader[1] || buf[2] != s_arrHeader[2])
				{
					throw new Exception("Invalid project file.");
				}

				// read project file size
				fs.Read(buf, 0, 4);
				if (fs.Length != BitConverter.ToUInt32(buf, 0))
				{
					throw new Exception("Invalid project file.");
				}

				// read the settings offset
				fs.Read(buf, 0, 4);
				// Project.Load seeks here before reading the settings; Info needs no offset
				// because it follows the header directly.
				SettingsOffset = BitConverter.ToUInt32(buf, 0);
			}
			#endregion
		}
		#endregion

		#region Settings
		/// <summary>
		/// Map state of a project: coordinate system, datum transformation, layer list, map center,
		/// scale and rotation. Save and Load use one record layout in a fixed order, so any new
		/// field must be written and read at the same place in both.
		/// </summary>
		internal class Settings
		{
			#region static fields
			const UInt16 sCurrentVersion = 1;
			#endregion

			#region attributes
			/// <summary>
			/// Starts at the same 2.75E+8 that ResetMapCenter restores.
			/// </summary>
			private double m_dMapScale = Project.INITIAL_SCALE;
			private List<ALRINOR.Zeno.Map.ILayer> m_lstLayers;
			private ALRINOR.Zeno.SpatialReferences.ISpatialReference m_spatialRef;
			private ALRINOR.Zeno.SpatialReferences.IDatumTransformation m_datumTrf;
			private ALRINOR.Zeno.Geometry.IPoint m_MapCenter;
			private double m_dMapRotation;
			#endregion

			#region instance properties
			public double MapScale
			{
				get { return m_dMapScale; }
				set { m_dMapScale = value; }
			}

			public double MapRotation
			{
				get { return m_dMapRotation; }
				set { m_dMapRotation = value; }
			}

			public ALRINOR.Zeno.Geometry.IPoint MapCenter
			{
				get { return m_MapCenter; }
				set { m_MapCenter = value; }
			}

			/// <summary>
			/// Created on first access, so callers never get null; Load clears and refills this
			/// same list instance.
			/// </summary>
			public List<ALRINOR.Zeno.Map.ILayer> Layers
			{
				get
				{
					if (m_lstLayers == null)
						m_lstLayers = new List<ALRINOR.Zeno.Map.ILayer>();

					return m_lstLayers;
				}
			}

			/// <summary>
			/// Falls back to geographic WGS84 when nothing is set, including after Load assigned
			/// null because the stored object could not be read.
			/// </summary>
			public ALRINOR.Zeno.SpatialReferences.ISpatialReference SpatialReference
			{
				get
				{
					if (m_spatialRef == null)
					{
						m_spatialRef = ALRINOR.Zeno.Utilities.CoordUtil.GetGeographicCoordinateSystemForWGS84();
					}
					return m_spatialRef;
				}
				set
				{
					m_spatialRef = value;
				}
			}

			public ALRINOR.Zeno.SpatialReferences.IDatumTransformation DatumTransformation
			{
				get
				{
					return m_datumTrf;
				}
				set
				{
					m_datumTrf = value;
				}
			}
			#endregion

			#region methods
			/// <summary>
			/// Builds the record in a memory stream, then copies it to fs at its current position.
			/// The order is: 2-byte version, spatial reference, datum transformation, layer count
			/// as the low 2 bytes of an int, each layer, then center x, y, z, scale and rotation as
			/// 8-byte doubles. A spatial reference, transformation or layer that fails to persist
			/// is logged and skipped.
			/// </summary>
			public void Save(FileStream fs)
			{
				ALRINOR.Zeno.IStream stm = new ALRINOR.Zeno.StreamClass();
				uint k;

				// write the settings version
				stm.Write(BitConverter.GetBytes(sCurrentVersion), 2, out k);

				// persist the spatial reference
				try
				{
					ALRINOR.Zeno.StmUtil.SaveObject(stm, cast<ALRINOR.Zeno.IPersistStream>.obj(SpatialReference));
				}
				catch (Exception e)
				{
					
					log.Error("Failed to save the spatial reference: " + e);
					
				}

				// persist the transformation
				try
				{
					ALRINOR.Zeno.StmUtil.SaveObject(stm, cast<ALRINOR.Zeno.IPersistStream>.obj(DatumTransformation));
				}
				catch (Exception e)
				{

					log.Error("Failed to save the datum transformation: " + e);

				}

				// define a stream, which will hold all project information
				stm.Write(BitConverter.GetBytes(Layers.Count()), 2, out k);

				// persist the layers
				foreach (ALRINOR.Zeno.Map.ILayer lyr in Layers)
				{
					try
					{
						ALRINOR.Zeno.StmUtil.SaveObject(stm, cast<ALRINOR.Zeno.IPersistStream>.obj(lyr));
					}
					catch (Exception e)
					{
						
						log.Error("Failed to save the layer: " + e);
						
					}
				}

				// persist map information (center, scale, rotation)
				double[] exy = new double[3];
				ALRINOR.Zeno.SpatialReferences.alrinorPointType eptTmp;
				// A missing center is replaced by the defaults first; ResetMapCenter also resets
				// scale and rotation, so 2.75E+8 and 0 are written for those too.
				if (m_MapCenter == null)
				{
					ResetMapCenter();
				}
				m_MapCenter.GetCoordinates(out exy[0], out exy[1], out exy[2], out eptTmp);
				for (int i = 0; i < 3; i++)
				{
					stm.Write(BitConverter.GetBytes(exy[i]), 8, out k);
				}
				stm.Write(BitConverter.GetBytes(m_dMapScale), 8, out k);
				stm.Write(BitConverter.GetBytes(m_dMapRotation), 8, out k);

				// write stream to project file
				ulong ul, uw;
				// Seeking by 0 from origin 1 (current) yields the written length in uw; origin 0
				// then rewinds so the whole record can be read back into arrData.
				stm.Seek(0, 1, out uw);
				stm.Seek(0, 0, out ul);
				byte[] arrData = new byte[uw];
				stm.Read(arrData, (uint)uw, out k);
				fs.Write(arrData, 0, (int)uw);
			}

			/// <summary>
			/// Reads the record Save wrote, starting at fs's current position, which Project.Load
			/// sets to the header's SettingsOffset. An object that fails to load is logged and
			/// becomes null, so the spatial reference falls back to WGS84 and a failed layer is
			/// left out. A file of length 0 is logged and leaves every field as it was.
			/// </summary>
			public void Load(FileStream fs)
			{
				long FileSize = fs.Length;
				if (FileSize <= 0)
				{
					log.Error(string.Format("Failed to load project settings (stream size: {0})!", FileSize));
					return; // ignore
				}
				// fill stream with data from project file.
				byte[] arrData = new byte[FileSize];
				// The buffer is sized to the whole file, which covers the bytes from the settings
				// offset to the end; it is then reused as scratch space for each field read below.
				fs.Read(arrData, 0, (int)FileSize);
				uint k; ulong ul;
				ALRINOR.Zeno.IStream stm = new ALRINOR.Zeno.StreamClass();
				stm.Write(arrData, (uint)FileSize, out k);
				stm.Seek(0, 0, out ul);

				// read the settings version
				stm.Read(arrData, 2, out k);

				// load the spatial reference
				object obj = null;
				// Reading the two version bytes above only moves the stream past them, onto the
				// persisted spatial reference.
				try
				{
					// The assembly name tells StmUtil where the persisted type is found; layers
					// below come from the render engine assembly instead.
					ALRINOR.Zeno.StmUtil.LoadObject(stm, "ALRINOR.Zeno.SpatialReferences.dll", out obj);
				}
				catch (Exception e)
				{
					
					log.Error("Failed to load the spatial reference: " + e);
					
				}
				SpatialReference = cast<ALRINOR.Zeno.SpatialReferences.ISpatialReference>.obj(obj);

				// load datum transformation
				obj = null;
				try
				{
					ALRINOR.Zeno.StmUtil.LoadObject(stm, "ALRINOR.Zeno.SpatialReferences.dll", out obj);
				}
				catch (Exception e)
				{
					
					log.Error("Failed to load the datum transformation: " + e);
					
				}
				DatumTransformation = cast<ALRINOR.Zeno.SpatialReferences.IDatumTransformation>.obj(obj);
				// Any loaded transformation is switched to orthometric heights.
				if (DatumTransformation != null)
				{
					DatumTransformation.HeightKind = ALRINOR.Zeno.SpatialReferences.alrinorHeightKind.alrinorHeightKindOrthometric;
				}

				// read the layers
				Layers.Clear();
				stm.Read(arrData, 2, out k);
				// Count as Save wrote it; layers that fail to load are skipped rather than left as
				// null entries in Layers.
				ushort nLayers = BitConverter.ToUInt16(arrData, 0);
				for (UInt16 i = 0; i < nLayers; i++)
				{
					// load the layer
					obj = null;
					try
					{
						ALRINOR.Zeno.StmUtil.LoadObject(stm, "ALRINOR.Zeno.MapRenderEngine.dll", out obj);
					}
					catch (Exception e)
					{
						
						log.Error("Failed to load the layer: " + e);
						
					}

					// add the layer to the map.
					var lyr = cast<ALRINOR.Zeno.Map.ILayer>.obj(obj);
					if (lyr != null)
					{
						Layers.Add(lyr);
                    }
				}

				// read map information (center, scale, rotation)
				double[] exy = new double[3];
				for (int i = 0; i < 3; i++)
				{
					stm.Read(arrData, 8, out k);
					exy[i] = BitConverter.ToDouble(arrData, 0);
				}
				stm.Read(arrData, 8, out k);
				m_dMapScale = BitConverter.ToDouble(arrData, 0);
				stm.Read(arrData, 8, out k);
				m_dMapRotation = BitConverter.ToDouble(arrData, 0);

				// A center outside longitude -180..180 or latitude -90..90 is treated as invalid.
				// ResetMapCenter replaces it and also overwrites the scale and rotation just read;
				// for example, x = 200 gives center (-20, 25) at scale 2.75E+8.
				if (exy[0] < -180 || exy[0] > 180 || exy[1] < -90 || exy[1] > 90)
				{
					ResetMapCenter();
				}
				else
				{
					// A valid center is rebuilt as a WGS84 geographic point with NaN height, so
					// the z value stored by Save is not carried over.
					m_MapCenter = new ALRINOR.Zeno.Geometry.PointClass();
					m_MapCenter.SpatialReference = ALRINOR.Zeno.Utilities.CoordUtil.GetGeographicCoordinateSystemForWGS84();
					m_MapCenter.SetCoordinates(ALRINOR.Zeno.SpatialReferences.alrinorPointType.alrinorPointTypeGeographic, exy[0], exy[1], double.NaN);
				}
			}

			/// <summary>
			/// reset the initial map center
			/// </summary>
			public void ResetMapCenter()
			{
				// Defaults for a new or unreadable map position: no rotation, scale 2.75E+8, and a
				// WGS84 geographic point at longitude -20, latitude 25, height 0.
				m_dMapRotation = 0;
				m_dMapScale = Project.INITIAL_SCALE;
				m_MapCenter = new ALRINOR.Zeno.Geometry.PointClass();
				m_MapCenter.SpatialReference = ALRINOR.Zeno.Utilities.CoordUtil.GetGeographicCoordinateSystemForWGS84();
				m_MapCenter.SetCoordinates(ALRINOR.Zeno.SpatialReferences.alrinorPointType.alrinorPointTypeGeographic, -20, 25, 0); // Atlantic Ocean
			}
			#endregion
		}
		#endregion

		#region ProjectionEngine
		/// <summary>
		/// Reprojects the data of the feature layers of a project on one background thread and
		/// reports through the task-tracker events. The state moves from Started to Running, then
		/// to Finished or Aborted; Abort may come from another thread, and the loop sees it through
		/// State. Each layer's dataset works inside a transaction, so a failure or abort can undo
		/// all layers.
		/// </summary>
		internal class ProjectionEngine : Framework.ITaskTracker, Framework.ITaskTrackerEvents
		{
			/// <summary>
			/// Each Invoke helper sets the state before raising its event and logs a handler's
			/// exception, so a failing subscriber cannot break the projection run.
			/// </summary>
			private void InvokeOnStarted()
			{
				m_eState = Framework.TaskState.Started;
				if (OnStarted != null)
				{
					try
					{
						OnStarted();
					}
					catch (Exception e)
					{
						log.Error(e);
					}
				}
			}

			private void InvokeOnAborted()
			{
				m_eState = Framework.TaskState.Aborted;
				if (OnAborted != null)
				{
					try
					{
						OnAborted();
					}
					catch (Exception e)
					{
						log.Error(e);
					}
				}
			}

			/// <summary>
			/// Message is updated only when a handler is attached, since the assignment sits inside
			/// the null check.
			/// </summary>
			private void InvokeOnProgress(double dCompleted, string strMsg)
			{
				if (OnProgress != null)
				{
					try
					{
						Message = strMsg;
						OnProgress(dCompleted, strMsg);
					}
					catch (Exception e)
					{
						log.Error(e);
					}
				}
			}

			private void InvokeOnFinished(bool bSucceeded, string strMsg)
			{
				m_eState = Framework.TaskState.Finished;
				if (OnFinished != null)
				{
					try
					{
						Message = strMsg;
						OnFinished(bSucceeded);
					}
					catch (Exception e)
					{
						log.Error(e);
					}
				}
			}

			/// <summary>
			/// Start the task.
			/// </summary>
			/// <param name="obj">0 (ALRINOR.Zeno.ZenoMobile.Project), 1 (spatialRef), 2 (datumTrf)</param>
			public void Project(object obj)
			{
				// Declared outside the try so the catch block can roll back the transactions of
				// the layers gathered so far.
				List<Map.IFeatureLayer> lstLayers = new List<Map.IFeatureLayer>();
				try
				{
					InvokeOnStarted();
					object[] arr = obj as object[];
					Project prj = arr[0] as Project;

					// project from spatialRef[0] to spatialRef[1]
					SpatialReferences.ISpatialReference[] spatialRef = new SpatialReferences.ISpatialReference[] {
						arr[1] as SpatialReferences.ISpatialReference,
						null
					};
					SpatialReferences.IDatumTransformation[] datumTrf = new SpatialReferences.IDatumTransformation[] {
						arr[2] as SpatialReferences.IDatumTransformation,
						null
					};
					// Chooses one or two projection steps. If the target is WGS84 geographic
					// (datum code 6326), there is one step to it, using the project's current
					// transformation. Otherwise, if the project's current system is not WGS84
					// geographic, there are two steps: first to WGS84 with the project's
					// transformation, then to the target with the given one. Otherwise the data is
					// already WGS84, and one step with the given transformation suffices.
					if ((cast<SpatialReferences.IGeographicCoordinateSystem>.obj(spatialRef[0])) != null && spatialRef[0].Datum.Code == 6326) // WGS84
					{
						// use the specified transformation.
						datumTrf[0] = prj.DatumTransformation;
					}
					else if ((cast<SpatialReferences.IGeographicCoordinateSystem>.obj(prj.SpatialReference)) == null || prj.SpatialReference.Datum.Code != 6326) // WGS84
					{
						datumTrf[1] = datumTrf[0];
						spatialRef[1] = spatialRef[0];

						// use the specified transformation to WGS84.
						datumTrf[0] = prj.DatumTransformation;
						spatialRef[0] = ALRINOR.Zeno.Utilities.CoordUtil.GetGeographicCoordinateSystemForWGS84();
					}

					// get the layers
					IEnumerable<Map.ILayer> lyrs;
					// An open project's own layers are projected. A closed one is read from its
					// file into fresh Info and Settings objects that are not kept afterwards.
					if (prj.IsOpen())
					{
						lyrs = prj.Layers;
					}
					else
					{
						// check wether the project exist on the FileSystem
						if (!System.IO.File.Exists(prj.File))
						{
							throw new Exception(Strings.InvalidProject);
						}

						Project.Info prjInfo = new Project.Info();
						Project.Settings prjSettings = new Project.Settings();

						// load project
						prj.Load(prjInfo, prjSettings);

						lyrs = prjSettings.Layers;
					}
					// Running is set only once the layers are known; a failure while loading them
					// ends with OnFinished(false).
					m_eState = Framework.TaskState.Running;
					foreach (var lyr in lyrs)
					{
						Map.IFeatureLayer fl = cast<Map.IFeatureLayer>.obj(lyr);
						if (fl != null)
						{
							lstLayers.Add(fl);
						}
					}
					if (lstLayers.Count > 0)
					{
						// compute step size for triggering progress events
						double dStepSize = 100.0 / lstLayers.Count();
						// Progress is reported before each layer at i * 100 / count, so with 4
						// layers the values are 0, 25, 50 and 75; an Abort stops the loop before
						// the next layer.
						for (int i = 0; i < lstLayers.Count && State != Framework.TaskState.Aborted; i++)
						{
							InvokeOnProgress(i * dStepSize, string.Format("{0}: {1}", Strings.Layer, cast<Map.ILayer>.obj(lstLayers[i]).Name));

							// Kept in a field so Abort, running on another thread, can abort the
							// transaction of the layer in progress.
							m_gds = cast<GeoDatabase.IGeoDataset>.obj(lstLayers[i].FeatureClass);

							if (m_gds != null)
							{
								((GeoDatabase.ITransaction)m_gds).Start();
								m_gds.Project(spatialRef[0], datumTrf[0]);
								if (spatialRef[1] != null)
									m_gds.Project(spatialRef[1], datumTrf[1]);
							}
						}
						// Throwing here routes an abort through the catch block, which rolls back
						// every open transaction and raises OnAborted instead of OnFinished.
						if (State == Framework.TaskState.Aborted)
						{
							throw new Exception(Strings.LayerProjectionAborted);
						}
					}

					// commit all transactions
					foreach (var lyr in lstLayers)
					{
						// Commits only after every layer was processed, so the projection is kept
						// for all layers or, through the catch block, rolled back for those still
						// in a transaction.
						GeoDatabase.ITransaction tr = (GeoDatabase.ITransaction)lyr.FeatureClass;
						if (tr.IsInTransaction())
						{
							tr.Commit();
						}
					}

					InvokeOnFinished(true, Strings.LayersProjected);
				}
				catch (Exception e)
				{
					try
					{
						log.Error(e);
						// rollback all transactions
						foreach (var lyr in lstLayers)
						{
							GeoDatabase.ITransaction tr = (GeoDatabase.ITransaction)lyr.FeatureClass;
							if (tr.IsInTransaction())
							{
								tr.Abort();
							}
						}
						if (State == Framework.TaskState.Aborted)
						{
							InvokeOnAborted();
						}
						else
						{
							InvokeOnFinished(false, Strings.LayerProjectionFailed);
						}
					}
					catch (Exception ex)
					{
						// If the rollback itself fails, the task still ends with
						// OnFinished(false).
						log.Error(ex);
						InvokeOnFinished(false, Strings.LayerProjectionFailed);
					}
				}
			}
			#region ITaskTracker

			#region attributes
			private Thread m_thread;
			private GeoDatabase.IGeoDataset m_gds;
			private string m_strMsg;
			private Framework.TaskState m_eState;
			#endregion

			#region ITaskTracker Members

			/// <summary>
			/// Name of the Task.
			/// </summary>
			public string Name
			{
				get { return ""; }
			}
			public Framework.TaskState State
			{
				get { return m_eState; }
			}

			/// <summary>
			/// Content of the status-bar, contains status information about the currently running task.
			/// </summary>
			public string Message
			{
				get
				{
					return m_strMsg;
				}
				internal set
				{
					m_strMsg = value;
				}
			}

			/// <summary>
			/// Method to start the task.
			/// </summary>
			public void Start(object obj)
			{
				// Only the first Start on an instance launches a thread; later calls do nothing,
				// so each engine runs at most once.
				if (m_thread == null)
				{
					m_thread = new Thread(Project);
					// A background thread does not keep the process alive when it exits.
					m_thread.IsBackground = true;
					m_thread.Start(obj);
				}
			}
			/// <summary>
			/// Not supported.
			/// </summary>
			public void Stop(object obj)
			{
				throw new NotSupportedException();
			}

			/// <summary>
			/// Abort the currently running task.
			/// </summary>
			public void Abort(object obj)
			{
				// Only flags the abort and rolls back the current layer's transaction. The worker
				// thread sees the flag at its next loop check and undoes the remaining layers.
				m_eState = Framework.TaskState.Aborted;
				GeoDatabase.ITransaction tr = cast<GeoDatabase.ITransaction>.obj(m_gds);
				if (tr != null && tr.IsInTransaction())
				{
					tr.Abort();
				}
			}

			#endregion

			#region ITaskTrackerEvents Members

			/// <summary>
			/// Fires when the executaion of the task has started.
			/// </summary>
			public event Framework.TaskTrackerEvents.OnStartedEventHandler OnStarted;

			/// <summary>
			/// Fires when the executaion of the task has been stopped.
			/// </summary>
			public event Framework.TaskTrackerEvents.OnStoppedEventHandler OnStopped;

			/// <summary>
			/// Fires when the executaion of the task has been aborted.
			/// </summary>
			public event Framework.TaskTrackerEvents.OnAbortedEventHandler OnAborted;

			/// <summary>
			/// Fires when the executaion of the task has been resumed.
			/// </summary>
			public event Framework.TaskTrackerEvents.OnResumedEventHandler OnResumed;

			/// <summary>
			/// Fires when the executaion of the task has been finished.
			/// </summary>
			public event Framework.TaskTrackerEvents.OnFinishedEventHandler OnFinished;

			/// <summary>
			/// Fires when the progress of the task has changed.
			/// </summary>
			public event Framework.TaskTrackerEvents.OnProgressEventHandler OnProgress;
			#endregion
			#endregion
		}
		#endregion
		#endregion

		#region

		#region static constants
		/// <summary>
		/// File name of the binary project file inside the project directory; Save derives its
		/// temporary file name from it.
		/// </summary>
		private const string SETTINGS_FILE = "prj.zmsys";
		/// <summary>
		/// SQLite database file that the StorageSystem getter opens or creates in the project root;
		/// Archive takes it from the cleaned copy.
		/// </summary>
		public const string PROJECT_DATABASE = "gdb.zmsys";
		#endregion

		#region constants
		internal const string VIDEO_FOLDER = "Video/";
		internal const string IMAGE_FOLDER = "Images/";
		internal const string CRDSYS_FOLDER = "CrdSys/";
		internal const string OBERVATIONS_FOLDER = "Observations/";

		/// <summary>
		/// Starting map scale for new projects and after ResetMapCenter.
		/// </summary>
		private const double INITIAL_SCALE = 2.75E+8;
		#endregion

		#region attributes
		private string m_strName;
		private string m_strRootPath;
		private string m_strDescription;
		private DateTime m_dtCreated;
		private DateTime m_dtModified;
		private SystemUtilities.StorageType m_eStorageSystem;
		[NonSerialized]
		private bool m_bOpen;
		[NonSerialized]
		private Info m_prjInfo;
		[NonSerialized]
		private Settings m_prjSettings;
		[NonSerialized]
		private ProjectionEngine m_taskTracker;
		[NonSerialized]
		private Zeno.GeoDatabase.StorageSystem m_storageSystem;
		[NonSerialized]
		private Framework.ProjectManagementEvents.OnProjectDeletedEventHandler m_dlgOnDeleted;
		/// <summary>
		/// Static, so archive runs of all projects in the process take turns, and they share the
		/// last-archive time below.
		/// </summary>
		[NonSerialized]
		private static object m_objArchiveLock = new object();
		[NonSerialized]
		private static DateTime? m_dtLastArchiveGenerated = null;

		#endregion

		#region instance constructor
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="strPath">path of the project</param>
		/// <param name="dlgOnDeleted">delegate which is called when the project has been deleted</param>
		public Project(string strPath, Framework.ProjectManagementEvents.OnProjectDeletedEventHandler dlgOnDeleted)
		{
			// Only stores the path and the deletion callback; nothing is read from disk until a
			// property or Open needs it.
			Path = strPath;
			m_dlgOnDeleted = dlgOnDeleted;
		}

		/// <summary>
		/// default constructor for serializing
		/// </summary>
		protected Project() { }
		#endregion

		#region instance properties
		internal string Path
		{
			get { return m_strRootPath; }
			set { m_strRootPath = value; }
		}
		/// <summary>
		/// Project file path, always joined with '/'; a root of Projects/P gives
		/// Projects/P/prj.zmsys.
		/// </summary>
		internal string File
		{
			get { return string.Format("{0}/{1}", Path, SETTINGS_FILE); }
		}
		#endregion

		#region instance methods
		/// <summary>
		/// Loads or reloads only the info part into the cached Info; returns false and logs when
		/// the file is missing or invalid.
		/// </summary>
		internal bool LoadProjectInfo()
		{
			bool bOk = false;
			try
			{
				if (m_prjInfo == null)
					m_prjInfo = new Info();
				Load(m_prjInfo, null);
				bOk = true;
			}
			catch (Exception e)
			{
				log.Error(e);
			}
			return bOk;
		}

		/// <summary>
		/// Each layer edit below changes the cached settings and writes the whole project file at
		/// once.
		/// </summary>
		internal void AddLayer(Map.ILayer lyr)
		{
			ProjectSettings.Layers.Add(lyr);
			Save();
		}

		internal void InsertLayer(int Index, Map.ILayer lyr)
		{
			ProjectSettings.Layers.Insert(Index, lyr);
			Save();
		}

		/// <summary>
		/// The index applies to the list after the layer is removed: moving A in [A, B, C] to index
		/// 2 yields [B, C, A].
		/// </summary>
		internal void MoveLayer(int Index, Map.ILayer lyr)
		{
			ProjectSettings.Layers.Remove(lyr);
			ProjectSettings.Layers.Insert(Index, lyr);
			Save();
		}

		/// <summary>
		/// The layer leaves the project file first, and its data is then deleted on a background
		/// task. The call returns before the files are gone, and deletion errors are only logged.
		/// </summary>
		internal void RemoveLayer(Map.ILayer lyr)
		{
			ProjectSettings.Layers.Remove(lyr);
			Save();

			Task.Run(() =>
			{
				// delete cad drawing workspace.
				try
				{
					var cad = cast<Map.ICadDrawingLayer>.obj(lyr);
					if (cad != null)
					{
						var dataset = cast<GeoDatabase.IDataset>.obj(cad.Workspace);
						if (dataset != null)
						{
							dataset.Delete();
						}
					}
					else
					{
						var fl = cast<Map.IFeatureLayer>.obj(lyr);
						if (fl != null)
						{
							// delete shapefile
							var fc = fl.FeatureClass;
							// A shapefile layer without a loaded feature class is reopened from
							// the project root by the layer's name so its data can still be
							// deleted.
							if (fc == null && cast<Map.IShapefileLayer>.obj(lyr) != null)
							{
								fc = ((GeoDatabase.IFeatureWorkspace)((GeoDatabase.IWorkspaceFactory)new DataSources.ShapefileWorkspaceFactoryClass()).OpenWorkspace(GetPath(Framework.ProjectPathType.Root), null)).OpenFeatureClass(lyr.Name);
							}
							if (fc != null)
							{
								string strFeatureClassName = ((GeoDatabase.IDataset)fc).Name;
                                // Rows of the GDB_FVToSP table that refer to this feature class's
                                // id are removed before the feature class itself.
                                var featureClassMapping = StorageSystem.Table<Zeno.GeoDatabase.GDB_FeatureClass>().Where(x => x.Name == strFeatureClassName).FirstOrDefault();
                                if (featureClassMapping != null)
								{
									string strTblName = typeof(Zeno.GeoDatabase.GDB_FVToSP).Name;
									var whereCmd = string.Format("DELETE FROM {0} WHERE FCID={1}", strTblName, featureClassMapping.Id);
									StorageSystem.CreateCommand(whereCmd).ExecuteNonQuery();
								}

								// remove images
								foreach (string strFlName in AppUtilities.GetContentDomainPaths(fl, this))
								{
									// Files that AppUtilities.GetContentDomainPaths returns for
									// this layer are deleted when they exist.
									if (System.IO.File.Exists(strFlName))
									{
										System.IO.File.Delete(strFlName);
									}
								}

								// delete feature class
								var dataset = cast<GeoDatabase.IDataset>.obj(fc);
								if (dataset != null)
								{
									dataset.Delete();
								}
							}
						}
					}
				}
				catch (Exception e)
				{
					log.Error(e);
				}
			});
		}

		/// <summary>
		/// Returns an envelope in the project's coordinate system covering the feature and CAD
		/// layers; other layer kinds are ignored. On an error, the extent unioned so far is
		/// returned, or null if the envelope could not be created.
		/// </summary>
		internal Geometry.IEnvelope QueryExtent()
		{
			Geometry.IEnvelope env = null;
			try
			{
				env = new Geometry.EnvelopeClass();
				env.SpatialReference = SpatialReference;
				((Geometry._IGeometry2)env).DatumTransformation = DatumTransformation;

				// union the extents of all layers
				foreach (Map.ILayer lyr in Layers)
				{
					var fl = cast<Map.IFeatureLayer>.obj(lyr);
					if (fl != null)
					{
						env.Union(((GeoDatabase.IGeoDataset)fl.FeatureClass).Extent);
					}
					else
					{
						var cad = cast<Map.ICadDrawingLayer>.obj(lyr);
						if (cad != null)
						{
							env.Union(((GeoDatabase.IGeoDataset)cad.Workspace).Extent);
						}
					}
				}
			}
			catch (Exception e)
			{
				log.Error(e);
			}
			return env;
		}

		/// <summary>
		/// Opened on first access and kept until Close disposes it. A missing database file is
		/// created with the default tables and one version row, while an existing one is opened
		/// read-write as it is. Errors are logged, and the current field value, possibly null, is
		/// returned.
		/// </summary>
		public GeoDatabase.StorageSystem StorageSystem
		{
			get
			{
				try
				{
	                // create the storage system
	                if (m_storageSystem == null)
	                {
	                    string strDB = GetPath(Framework.ProjectPathType.Root) + PROJECT_DATABASE;
	                    if (System.IO.File.Exists(strDB))
	                    {
	                        m_storageSystem = new GeoDatabase.StorageSystem(new SQLite.Net.Platform.XamarinAndroid.SQLitePlatformAndroid(), strDB, SQLite.Net.Interop.SQLiteOpenFlags.ReadWrite);
	                    }
	                    else
	                    {
	                        m_storageSystem = new GeoDatabase.StorageSystem(new SQLite.Net.Platform.XamarinAndroid.SQLitePlatformAndroid(), strDB, SQLite.Net.Interop.SQLiteOpenFlags.ReadWrite | SQLite.Net.Interop.SQLiteOpenFlags.Create);

	                        // create default tables
	                        m_storageSystem.CreateTable<Zeno.GeoDatabase.GDB_Version>();
	                        m_storageSystem.CreateTable<Zeno.GeoDatabase.GDB_FeatureClass>();
	                        m_storageSystem.CreateTable<Zeno.GeoDatabase.SDB_SurveyPoint>();
	                        m_storageSystem.CreateTable<Zeno.GeoDatabase.SDB_OrthoOffsets>();
	                        m_storageSystem.CreateTable<Zeno.GeoDatabase.GDB_FVToSP>();

	                        // add database version
	                        m_storageSystem.Insert(new Zeno.GeoDatabase.GDB_Version());
	                    }
	                }
				}
				catch (Exception e)
				{
					log.Error(e);
				}
				return m_storageSystem;
			}
		}
        #endregion
        #region IProjectEvents Members

        public event Framework.ProjectEvents.OnOpenEventHandler OnOpen;

        public event Framework.ProjectEvents.OnCloseEventHandler OnClose;

        public event Framework.ProjectEvents.OnSaveEventHandler OnSave;

        public event Framework.ProjectEvents.OnDeleteEventHandler OnDelete;

        public event Framework.ProjectEvents.OnArchivedEventHandler OnArchived;

        public event Framework.ProjectEvents.OnArchivedErrorEventHandler OnArchivedError;

        public event Framework.ProjectEvents.OnArchivedCanceledEventHandler OnArchivedCanceled;

        public event Framework.ProjectEvents.OnSpatialReferenceChangedEventHandler OnSpatialReferenceChanged;
        #endregion

        #region ALRINOR.Zeno.Framework.IProject Members

        public string Name
		{
			get { return ProjectInfo.Name; }
			set { ProjectInfo.Name = value; }
		}

		public string Description
		{
			get { return ProjectInfo.Description; }
			set { ProjectInfo.Description = value; }
		}

		public DateTime CreationDate
		{
			get { return ProjectInfo.CreationDate; }
			set { ProjectInfo.CreationDate = value; }
		}

		public DateTime ModificationDate
		{
			get { return ProjectInfo.ModificationDate; }
			internal set { ProjectInfo.ModificationDate = value; }
		}

		public SystemUtilities.StorageType StorageLocation
		{
			get { return ProjectInfo.StorageLocation; }
			internal set { ProjectInfo.StorageLocation = value; }
		}

		public IEnumerable<Map.ILayer> Layers
		{
			get { return ProjectSettings.Layers; }
		}

		public SpatialReferences.ISpatialReference SpatialReference
		{
			get
			{
				return ProjectSettings.SpatialReference;
			}
		}

		public SpatialReferences.IDatumTransformation DatumTransformation
		{
			get
			{
				return ProjectSettings.DatumTransformation;
			}
		}

		/// <summary>
		/// Loaded from the file on first access when the file exists; otherwise a blank Info is
		/// used, whose values come from setters and are written by Save.
		/// </summary>
		private Info ProjectInfo
		{
			get
			{
				if (m_prjInfo == null)
				{
					m_prjInfo = new Info();
					if (System.IO.File.Exists(File))
						Load(m_prjInfo, null);
				}
				return m_prjInfo;
			}
		}

		/// <summary>
		/// Same lazy rule as ProjectInfo, reading only the settings part; Close clears both so they
		/// are read again later.
		/// </summary>
		private Settings ProjectSettings
		{
			get
			{
				if (m_prjSettings == null)
				{
					m_prjSettings = new Settings();
					if (System.IO.File.Exists(File))
						Load(null, m_prjSettings);
				}
				return m_prjSettings;
			}
		}

		/// <summary>
		/// Stores scale and rotation, then projects pt into WGS84 geographic coordinates written
		/// into the existing center point. If that fails, ResetMapCenter restores all three
		/// defaults, overwriting the scale and rotation just set.
		/// </summary>
		internal void SetInitialMapCenter(Geometry.IPoint pt, double dScale, double dRotation)
		{
			try
			{
				ProjectSettings.MapScale = dScale;
				ProjectSettings.MapRotation = dRotation;
				pt.Project(SpatialReferences.alrinorPointType.alrinorPointTypeGeographic, Zeno.Utilities.CoordUtil.GetGeographicCoordinateSystemForWGS84(), DatumTransformation, ProjectSettings.MapCenter);
			}
			catch (Exception e)
			{
				log.Error(e);
				ProjectSettings.ResetMapCenter(); // in case of error, restore with default values
			}
		}

		internal void GetInitialMapCenter(out Geometry.IPoint pt, out double dScale, out double dRotation)
		{
			pt = ProjectSettings.MapCenter;
			dScale = ProjectSettings.MapScale;
			dRotation = ProjectSettings.MapRotation;
		}

		/// <summary>
		/// Only changes the cached settings and notifies listeners, ignoring their exceptions; the
		/// file keeps the old values until Save.
		/// </summary>
		internal void SetSpatialReference(SpatialReferences.ISpatialReference spatialRef, SpatialReferences.IDatumTransformation datumTrf)
		{
			ProjectSettings.SpatialReference = spatialRef;
			ProjectSettings.DatumTransformation = datumTrf;
			if (OnSpatialReferenceChanged != null)
			{
				try
				{
					OnSpatialReferenceChanged(spatialRef, datumTrf);
				}
				catch { }
			}
		}

		/// <summary>
		/// Opens the project file read-only, checks the header, and reads the parts whose argument
		/// is not null. Info follows the header directly, while the settings are read after seeking
		/// to the recorded offset, so either part can be loaded alone.
		/// </summary>
		private void Load(Info prjInfo, Settings prjSettings)
		{
			using (FileStream fs = System.IO.File.Open(this.File, FileMode.Open, FileAccess.Read))
			{
				// check header
				var hdr = new Header();
				hdr.Load(fs);

				// read the project info
				if (prjInfo != null) prjInfo.Load(fs);

				// read the project settings
				if (prjSettings != null)
				{
					fs.Seek(hdr.SettingsOffset, SeekOrigin.Begin);
					prjSettings.Load(fs);

					// Adjust layers paths for layers whose path is not what was saved in the saving session => project has been moved, copied or its name got changed 
					string strProjectPath = GetPath(Framework.ProjectPathType.Root);
					// Both paths get a trailing separator before comparing, so a data source saved
					// as P matches the root P/.
					if (!strProjectPath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())) strProjectPath += System.IO.Path.DirectorySeparatorChar;

					var lyrsToRemove = new List<int>();
					for (int i = 0; i < prjSettings.Layers.Count(); i++)
					{
						Map.ILayer lyr = prjSettings.Layers[i];

						// adjust data source by replacing it with this project's directory path
						Map.IDataLayer dl = cast<Map.IDataLayer>.obj(lyr);
						if (dl != null)
						{
							string strLayerPath = dl.DataSource;
							if (!strLayerPath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())) strLayerPath += System.IO.Path.DirectorySeparatorChar;
							// A data source that differs from this root means the directory was
							// moved, copied or renamed, so the layer is pointed at the current
							// Path.
							if (strLayerPath != strProjectPath)
							{
								try
								{
									dl.SetDataSource(Path);
								}
								catch (Exception e)
								{
									log.Error("Failed to set the data source: " + e);
								}
							}
						}

						Map.IFeatureLayer fl = cast<Map.IFeatureLayer>.obj(lyr);
						if (fl != null)
						{
							// if layer is not a valid GeoDataset, ignore it
							if (!(cast<GeoDatabase.IGeoDataset>.obj(fl.FeatureClass) != null))
							{
								// Indices are collected first and removed afterwards so the loop's
								// indices stay valid while it runs.
								lyrsToRemove.Add(i); // the layer is not associated with a FeatureClass
							}
							else
							{
								// set spatial reference of all feature classes
								((GeoDatabase.IGeoDatasetEdit)fl.FeatureClass).SpatialReference = SpatialReference;
							}
						}
					}

					// remove invalid layers
					for (int i = lyrsToRemove.Count() - 1; i >= 0; i--)
					{
						// Removing from the highest index down keeps the lower indices correct:
						// for [1, 3], index 3 goes before index 1.
						prjSettings.Layers.RemoveAt(lyrsToRemove[i]);
					}
				}
			}
		}
		internal static ProjectArchive ReadArchive(string strArchive)
		{
			return AppCore.CompressionEngine.ReadHeader<ProjectArchive>(strArchive);
		}
        /// <summary>
        /// Extracts an archive into projectPath after checking that the free space there exceeds
        /// the size recorded in its header. A missing header or too little space throws
        /// FileOperationOutOfMemoryException before anything is written.
        /// </summary>
        internal static void UnpackArchive(string strArchive, string projectPath, Framework.IProgressTransaction progressTransaction)
        {
            ProjectArchive header = AppCore.CompressionEngine.ReadHeader<ProjectArchive>(strArchive);
            if (header == null || SystemUtilities.MemoryManager.Instance.AvailableMemory(projectPath) <= header.OriginalSize)
            {
                throw new SystemUtilities.FileOperationOutOfMemoryException();
            }
            try
            {
                new AppCore.CompressionEngine(progressTransaction).DecompressToDirectory(strArchive, projectPath, false);
                projectPath += projectPath.EndsWith("/") ? "" : "/";
                string newProjectpath = projectPath + header.Name;
                // When the archive holds its files in a folder named after the project, as Archive
                // writes them, each entry is moved up into projectPath and the emptied folder is
                // deleted.
                if (System.IO.Directory.Exists(newProjectpath)) // all files are located inside a directory
                {
                    AppCore.EnumerableExtensions.ForEach(System.IO.Directory.GetFileSystemEntries(newProjectpath), item => System.IO.Directory.Move(item, projectPath + System.IO.Path.GetFileName(item)));
                    System.IO.Directory.Delete(newProjectpath);
                }
            }
            catch (Exception e)
            {
                log.Debug(e.Message, e);
                throw;
            }
        }

        /// <summary>
        /// Does nothing when the project is already open. Otherwise it loads info and settings if
        /// the file exists, raises OnOpen while ignoring handler exceptions, and marks the project
        /// open. The new modification date stays in memory until the next Save.
        /// </summary>
        public void Open()
        {
            // check whether the project is already open
            if (!m_bOpen)
            {
                if (System.IO.File.Exists(File))
                {
                    // read settings and information
                    if (m_prjInfo == null) m_prjInfo = new Info();
                    if (m_prjSettings == null) m_prjSettings = new Settings();
                    Load(m_prjInfo, m_prjSettings);
                }

                // fire open event
                if (OnOpen != null)
                {
                    try
                    {
                        OnOpen();
                    }
                    catch { }
                }
                m_bOpen = true;

                ModificationDate = DateTime.Now;
            }
        }

		/// <summary>
		/// Saves the current map position and the project, closes each feature class and the
		/// database, raises OnClose, and drops the cached info and settings. Each step logs its own
		/// errors, so one failure does not stop the later steps.
		/// </summary>
		public void Close()
		{
			if (m_bOpen)
			{
				// save the initial map center information
				try
				{
					// The application's map view supplies the position saved for the next Open.
					Map.IMapView mv = (Map.IMapView)((Framework.IZenoMobileApplication)Framework.ZenoApp.GetInstance()).Map;
					if (mv != null)
					{
						SetInitialMapCenter(mv.Position, mv.Scale, mv.Rotation);
					}
					Save();
				}
				catch (Exception e)
				{
					log.Error(e);
				}

                // close the feature layer's feature classes
                try
				{
					IEnumerable<Map.ILayer> lyrs = Layers;
					if (lyrs != null)
					{
						foreach (var lyr in lyrs)
						{
							var fl = cast<Map.IFeatureLayer>.obj(lyr);
							if (fl != null)
							{
								var ds = cast<GeoDatabase.IDataset>.obj(fl.FeatureClass);
								if (ds != null)
								{
									ds.Close();
								}
							}
						}
					}
				}
				catch (Exception e)
				{
					log.Error(e);
				}
				// close the Storage system
				try
				{
					if (m_storageSystem != null)
					{
						m_storageSystem.Close();
						m_storageSystem.Dispose();
						m_storageSystem = null;
					}
				}
				catch (Exception e)
				{

					log.Error(e);
				}


				// fire close event
				if (OnClose != null)
				{
					try
					{
						OnClose();
					}
					catch { }
				}
				m_bOpen = false;
				// free the memory (-> will be loaded again when needed)
				m_prjInfo = null;
				m_prjSettings = null;
			}
		}

		/// <summary>
		/// Writes header, info and settings to a temporary file next to the project file, then
		/// copies it over the project file, so a failure while writing leaves the previous file as
		/// it was. The temporary name replaces .zmsys with .tmp, so prj.zmsys becomes prj.tmp.
		/// </summary>
		public void Save()
		{
			// temporary project file
			string tmpFile = File.Replace(System.IO.Path.GetExtension(SETTINGS_FILE), ".tmp");
            
            using (FileStream fs = System.IO.File.Create(tmpFile))
            {
                // save project header
                var hdr = new Header();
                // The first header write reserves the 11 bytes with a settings offset of 0; the
                // second, after the settings, fills in the real offset and length.
                hdr.Save(fs);

                // save project info
                ProjectInfo.Save(fs);

                // save project settings
                hdr.SettingsOffset = (uint)fs.Seek(0, SeekOrigin.Current);
                // If the settings are not cached yet, reading ProjectSettings here first loads
                // them from the existing file, so an unopened project keeps its stored settings.
                ProjectSettings.Save(fs);

                // update header with correct settings offset
                hdr.Save(fs);
            }
            System.IO.File.Copy(tmpFile, File, true);
			System.IO.File.Delete(tmpFile);

			if (OnSave != null)
			{
				try
				{
					OnSave();
				}
				catch { }
			}
		}

		/// <summary>
		/// Removes the whole directory recursively, then raises OnDelete and calls the delegate
		/// given to the constructor; both happen even when the directory did not exist.
		/// </summary>
		public void Delete()
		{
			if (Directory.Exists(Path))
			{
				// delete the project's directory
				Directory.Delete(Path, true);
			}

			// fire delete event
			if (OnDelete != null)
			{
				try
				{
					OnDelete();
				}
				catch { }
			}
			if (m_dlgOnDeleted != null)
				m_dlgOnDeleted(this);
		}

		public bool IsOpen()
		{
			return m_bOpen;
		}

		/// <summary>
		/// Returns the root with a trailing separator, plus the folder for the path type; for
		/// example, Images gives P/Images/. Any other path type yields null.
		/// </summary>
		public string GetPath(Framework.ProjectPathType ePathType)
		{
			string strPath = Path;
			if (!strPath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())) strPath += System.IO.Path.DirectorySeparatorChar;

			switch (ePathType)
			{
				case Framework.ProjectPathType.Root:
					break;
				case Framework.ProjectPathType.Images:
					strPath += IMAGE_FOLDER;
					break;
				case Framework.ProjectPathType.Videos:
					strPath += VIDEO_FOLDER;
					break;
				case Framework.ProjectPathType.Observations:
					strPath += OBERVATIONS_FOLDER;
					break;
				default:
					return null;
			}
			return strPath;
		}

        /// <summary>
        /// Starts the archive on a background task and returns at once; results arrive only through
        /// OnArchived, OnArchivedError or OnArchivedCanceled. The given progress transaction, or a
        /// new one when null, gets two children: one for preparing the cleaned copy and one for
        /// compressing.
        /// </summary>
        public void Archive(string strFilename, Framework.IProgressTransaction transaction)
        {
            transaction = transaction ?? new Framework.ProgressCancellationToken();
            transaction.Title = Strings.ExportingProjects;

            var cleanedProjectTransaction = new Framework.ProgressCancellationToken();
            cleanedProjectTransaction.Title = Strings.ExportingProjects;
            var zipTransaction = new Framework.ProgressCancellationToken();
            zipTransaction.Title = Strings.CompressingFiles;

            transaction.Add(cleanedProjectTransaction);
            transaction.Add(zipTransaction);

            bool bError = false;
            new Task(() =>
            {
                lock (m_objArchiveLock)
                {
                    // Wait to make sure that files are always different
                    if (m_dtLastArchiveGenerated.HasValue)
                    {
                        if ((DateTime.Now - m_dtLastArchiveGenerated.Value).TotalSeconds < 1)
                        {
                            System.Threading.Thread.Sleep(1000);
                        }
                    }

                    Framework.IProject cleanedProject = null;

                    bool bReconnect = false;
                    try
                    {
                        transaction.ThrowIfCancellationRequested();

                        // Geoid and grid files the coordinate system depends on are copied into
                        // CrdSys under the project root, so they are packed with the subfolders
                        // and deleted again afterwards.
                        string strDest = GetPath(Framework.ProjectPathType.Root) + CRDSYS_FOLDER;

                        // Export grids and geoids to 'CrdSys' folder, to include them later in the archive.
                        // Check Geoid
                        SpatialReferences.IGeoid geoid = null;
                        SpatialReferences.IGeographicCoordinateSystem gcs = cast<SpatialReferences.IGeographicCoordinateSystem>.obj(SpatialReference);
                        if (gcs == null)
                        {
                            SpatialReferences.IProjectedCoordinateSystem pcs = cast<SpatialReferences.IProjectedCoordinateSystem>.obj(SpatialReference);
                            if (pcs != null)
                            {
                                gcs = pcs.GeographicCoordinateSystem;
                            }
                        }
                        if (gcs != null) geoid = gcs.Datum.Geoid;

                        // A geoid is copied only when it differs from the default geoid for the
                        // spatial reference and is of the model type, whose data lives in a
                        // dataset file.
                        if (geoid != null && !((IClone)geoid).IsEqual(cast<IClone>.obj(Zeno.Utilities.CoordUtil.GetDefaultGeoid(SpatialReference))) &&
                            geoid.Type == SpatialReferences.alrinorGeoidModelType.alrinorGeoidModelTypeModel)
                        {
                            if (!System.IO.Directory.Exists(strDest))
                            {
                                System.IO.Directory.CreateDirectory(strDest);
                            }
                            System.IO.File.Copy(geoid.GeoidModel.Dataset, strDest + System.IO.Path.GetFileName(geoid.GeoidModel.Dataset), true);
                        }

                        // check transformation grid
                        var gridXform = cast<SpatialReferences.IGridBasedTransformation>.obj(DatumTransformation);
                        if (gridXform != null && gridXform.Model != null)
                        {
                            if (!System.IO.Directory.Exists(strDest))
                            {
                                System.IO.Directory.CreateDirectory(strDest);
                            }
                            System.IO.File.Copy(gridXform.Model.Dataset, strDest + System.IO.Path.GetFileName(gridXform.Model.Dataset), true);
                        }

                        // Close if opened
                        bReconnect = IsOpen();
                        // The project is closed so its files are saved and released before
                        // copying; bReconnect records whether the finally block must reopen it.
                        Close();

                        // Create a project archive, cleaned up project (no CAD file, no events files...) in the public project location
                        ProjectArchive info = new ALRINOR.Zeno.ZenoMobile.ProjectArchive();
                        info.Name = Name;
                        info.FileName = strFilename;
                        // Total byte size of every file in the directory tree, which UnpackArchive
                        // later compares with free space.
                        info.OriginalSize = (int)new System.IO.DirectoryInfo(Path).GetFiles("*", System.IO.SearchOption.AllDirectories).Sum(item => item.Length);
                        info.Description = Description;
                        info.CreationDate = CreationDate;
                        info.ModificationDate = ModificationDate;
                        m_dtLastArchiveGenerated = DateTime.Now;

                        // The cleaned copy in temporary storage supplies the shapefile parts and
                        // the database; every other file comes from this project.
                        cleanedProject = AppUtilities.CreateCleanedProject(this, SystemUtilities.StorageType.Temporary, null, cleanedProjectTransaction);

                        // Zip all files and folders part of the project together
                        Func<string, bool> fileFilter = item =>
                            item.EndsWith(".shp", StringComparison.InvariantCultureIgnoreCase) ||
                            item.EndsWith(".dbf", StringComparison.InvariantCultureIgnoreCase) ||
                            item.EndsWith(".shx", StringComparison.InvariantCultureIgnoreCase) ||
                            item.EndsWith(".sbn", StringComparison.InvariantCultureIgnoreCase) ||
                            item.EndsWith(PROJECT_DATABASE) ||
                            item.EndsWith(".sbx", StringComparison.InvariantCultureIgnoreCase) ||
                            item.EndsWith(".cpg", StringComparison.InvariantCultureIgnoreCase) ||
                            item.EndsWith(".prj", StringComparison.InvariantCultureIgnoreCase);

                        List<AppCore.CompressionEngine.CompressionDirectory> dirs = new List<AppCore.CompressionEngine.CompressionDirectory>();
                        // The root level mixes two sources, both under the folder Name: files
                        // matching the filter come from the cleaned copy, and all other top-level
                        // files from this project.
                        dirs.Add(new AppCore.CompressionEngine.CompressionDirectory(Name, System.IO.Directory.GetFiles(cleanedProject.GetPath(Framework.ProjectPathType.Root)).Where(fileFilter).ToArray()));
                        dirs.Add(new AppCore.CompressionEngine.CompressionDirectory(Name, System.IO.Directory.GetFiles(GetPath(Framework.ProjectPathType.Root), "*", System.IO.SearchOption.TopDirectoryOnly).Where(item => !fileFilter(item)).ToArray()));
                        // Files of each subfolder are grouped under Name plus the name of their
                        // immediate parent folder, so Images/a/b.jpg lands in Name/a/, not
                        // Name/Images/a/.
                        foreach (var item in System.IO.Directory.GetDirectories(GetPath(Framework.ProjectPathType.Root), "*", System.IO.SearchOption.TopDirectoryOnly).SelectMany(item => System.IO.Directory.GetFiles(item, "*", System.IO.SearchOption.AllDirectories)).
                            GroupBy(item => Name + "/" + new System.IO.FileInfo(item).Directory.Name + "/"))
                        {
                            dirs.Add(new AppCore.CompressionEngine.CompressionDirectory(item.Key, item.ToArray()));
                        }
                        new AppCore.CompressionEngine(zipTransaction).CompressFiles(dirs, strFilename, null, info);

                        var files = new string[] { strFilename };
                        // Registers the archive with the Android media scanner so it becomes
                        // visible through the media store.
                        MediaScannerConnection.ScanFile(Application.Context, files, null, null);

                        // delete the CrdSys folder.
                        if (System.IO.Directory.Exists(strDest))
                        {
                            foreach (var item in System.IO.Directory.GetFiles(strDest))
                            {
                                System.IO.File.Delete(item);
                            }
                            System.IO.Directory.Delete(strDest);
                        }
                    }
                    catch (Framework.TransactionCanceledException)
                    {
                        // Delete file as user cancelled the operation; no archive is reported after it
                        bError = true;
                        if (System.IO.File.Exists(strFilename))
                        {
                            System.IO.File.Delete(strFilename);
                        }
                        if (OnArchivedCanceled != null)
                        {
                            OnArchivedCanceled(this);
                        }

                    }
                    catch (Exception e)
                    {
                        try
                        {
                            bError = true;
                            // Any other failure also removes a partial archive and reports the
                            // exception through OnArchivedError; errors inside this handler are
                            // only logged.
                            if (System.IO.File.Exists(strFilename))
                            {
                                System.IO.File.Delete(strFilename);
                            }
                            if (OnArchivedError != null)
                            {
                                OnArchivedError(this, e);
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex);
                        }
                    }
                    finally
                    {
                        try
                        {

                            // Runs after success, error and cancel alike: the temporary cleaned
                            // copy is deleted and the project reopened if it was open. OnArchived
                            // is raised only when the error flag is unset.
                            if (cleanedProject != null)
                            {
                                cleanedProject.Delete();
                            }
                            if (bReconnect)
                            {
                                Open();
                            }

                            if (!bError && OnArchived != null)
                            {
                                OnArchived(this, strFilename);
                            }
                        }
                        catch (Exception e)
                        {
                            log.Error(e);
                        }
                    }
                }
            }).Start();

		}

		/// <summary>
		/// Starts a new ProjectionEngine with this project, the target system and the
		/// transformation, and returns it so the caller can follow progress. On success, the map
		/// and the project settings take the new system and the file is saved. An open project is
		/// then closed and reopened so its layers are rebuilt.
		/// </summary>
		public void UpdateSpatialReference(SpatialReferences.ISpatialReference spatialRef, SpatialReferences.IDatumTransformation datumTrf, out Framework.ITaskTracker taskTracker)
		{
			m_taskTracker = new ProjectionEngine();
			m_taskTracker.Start(new object[] { this, spatialRef, datumTrf });
			taskTracker = m_taskTracker;
			m_taskTracker.OnFinished += (bool bSucceeded) =>
			{

				if (bSucceeded)
				{
					try
					{
						Map.IMap map = ((Framework.IZenoMobileApplication)Framework.ZenoApp.GetInstance()).Map;
						if (map != null)
						{
							// update spatial reference
							map.SpatialReference = spatialRef;
							map.DatumTransformation = datumTrf;
						}
						SetSpatialReference(spatialRef, datumTrf);
						Save();
						if (IsOpen())
						{
							// reset the layers in case, they are not supporting on the fly reprojection
							Close();
							Open();
						}
					}
					catch (Exception e)
					{
						log.Error(e);
					}
				}
			};
		}
		#endregion

		/// <summary>
		/// Logger shared by Project and its nested classes, named after Project.
		/// </summary>
		static ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
	}
	#endregion
	#endregion
}
