using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.Utilities;
using SQLite.Net;
using SQLite.Net.Attributes;

namespace ALRINOR.Zeno.GeoDatabase
{
	/// <summary>
	/// Class to handle access to SBNative.sdb (survey) database
	/// </summary>
    public class StorageSystem: SQLite.Net.SQLiteConnection
	{
		#region Fields
        /// <summary>
        /// Static, so every StorageSystem instance shares this one lock; the post-processing and
        /// survey point methods below run under it.
        /// </summary>
        private static object locker = new object();
		private static log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		#endregion

		#region Constructors

		/// <summary>
		/// The fourth base argument, true, makes SQLite.Net store DateTime columns such as
		/// StartDate and ChangeDate as ticks.
		/// </summary>
		public StorageSystem(
			SQLite.Net.Interop.ISQLitePlatform sqlitePlatform,
			string databasePath,
			SQLite.Net.Interop.SQLiteOpenFlags openFlags)
			: base(sqlitePlatform,databasePath,openFlags,true)
		{
		}
		#endregion

		#region Methods

        /// <summary>
        /// Packs the version as Major*1000+Minor, so 2.15 gives 2015 and ranks above 1.999. Minor
        /// must stay below 1000 for this order to hold. A database with the same or an older
        /// version is accepted.
        /// </summary>
        public bool CheckVersion(){
            var it = Table<GDB_Version>().First();
            return it != null &&
                (it.Major * 1000.0 + it.Minor <= GDB_Version.MAJOR_VERSION * 1000.0 + GDB_Version.MINOR_VERSION);
        }

		/// <summary>
		///   Query FVSP table to get a list of linked entries
		///   An entry record is found by: FCID and OID
		/// </summary>
		/// <param name="ftObj"> feature object which holds the 1st two keys, FCID & OID </param>
		/// <returns></returns>
		public List<GDB_FVToSP> GetFeatureLinkInfo(IObject ftObj)
		{
			// Any failure is logged and turns into null, the same result as an unknown feature
			// class.
			try
			{
				// 1st find the feature name, the cached FC id will be used then
				var fc = SearchFeatureClass(((IDataset)ftObj.ObjectClass).Name);
				// No feature class row means no link was ever stored for this class, since
				// inserting a link creates it.
				if(fc == null)
				{
					return null;
				}

				// compose query string from the feature class id & objectId
				long objId = ftObj.ObjId;
				short fcId = fc.Id;
				
				string table = typeof(GDB_FVToSP).Name;
				string query = "SELECT * FROM " + table + $" WHERE FCID={fcId} AND FOID={objId}";
				return CreateCommand(query).ExecuteQuery <GDB_FVToSP>();
			}
			catch(Exception ex)
			{
				log.Error(ex);
			}
			return null;
		}
	    /// <summary>
	    ///   Query FVSP table to get a list of linked entries
	    ///   An entry record is found by: survey point ID
	    /// </summary>
	    /// <param name="nSPID"> survey point ID </param>
	    /// <returns></returns>
	    public List<GDB_FVToSP> GetFeatureLinkInfoBySurveyPoint(int nSPID)
	    {
	        try
	        {
	            string table = typeof (GDB_FVToSP).Name;
	            string query = "SELECT * FROM " + table + $" WHERE SPID={nSPID}";
	            return CreateCommand(query).ExecuteQuery<GDB_FVToSP>();
	        }
	        catch (Exception ex)
	        {
	            log.Error(ex);
	        }
	        return null;
	    }


	    /// <summary>
		///   Query FVSP & return found SP-id (not linked object id!)
		///   An entry record is found by: FCID, OID and VertexNum
		/// </summary>
		/// <param name="ftObj"> feature object which holds the 1st two keys, FCID & OID </param>
		/// <param name="nVertexIndex"> vertex index of the 3rd key </param>
		/// <returns>
		///   surveypoint ID or 0 on error or entry not existing
		/// </returns>
		public int GetLinkedSurveyPointId(IObject ftObj, int nVertexIndex)
		{
			// 0 is the "no link" result, and UpdateSurveyPointLink relies on it, so stored survey
			// point ids are expected to be above 0.
			int nId = 0;
			try
			{
				// 1st find the feature name, the cached FC id will be used then
				var fc = SearchFeatureClass(((IDataset)ftObj.ObjectClass).Name);
				if(fc == null)
				{
					return 0;
				}

				// compose query string from the objectId & vertex index
				long objId = ftObj.ObjId;
				short fcId = fc.Id;
                string table = typeof(GDB_FVToSP).Name;
				string query = "SELECT * FROM " + table + $" WHERE FCID={fcId} AND FOID={objId} AND FVID={nVertexIndex}";
				var arr = CreateCommand(query).ExecuteQuery<GDB_FVToSP>();
				// Only the first row counts. Extra rows for the same vertex are logged but kept.
				if(arr != null && arr.Count > 0)
				{
					nId = arr[0].SPID;
					if(arr.Count > 1)
					{
						log.Error($"Multiple entries in FVToSP found. FCID:{fcId} FOID:{objId} FVID:{nVertexIndex}");
					}
				}
			}
			catch(Exception ex)
			{
				log.Error(ex);
			}
			return nId;
		}

		/// <summary>
		///   Remove all storage entries for the feature object
		/// </summary>
		/// <param name="ftObj"> feature object which holds the 1st two keys, FCID & OID </param>
		public void RemoveSurveyPointLinks(IObject ftObj)
		{
			try
			{
				// 1st find the feature name, the cached FC id will be used then
				var fc = SearchFeatureClass(((IDataset)ftObj.ObjectClass).Name);
				if(fc == null)
				{
					return;
				}

				// compose delete statement 
				string table = typeof(GDB_FVToSP).Name;
				// Drops the links of every vertex of the feature in one statement.
				string query = "DELETE FROM " + table + $" WHERE FCID={fc.Id} AND FOID={((IRow)ftObj).ObjId}";
				CreateCommand(query).ExecuteNonQuery();
			}
			catch(Exception ex)
			{
				log.Error(ex);
			}
		}
		/// <summary>
		///   Remove the storage entry for the specified survey point
		/// </summary>
		/// <param name="ftObj"> feature object which holds the 1st two keys, FCID & OID </param>
		/// <param name="nVertexIndex"> vertex index of the 3rd key </param>
		public void RemoveSurveyPointLink(IObject ftObj, int nVertexIndex, bool bVertexDeleted)
		{
			try
			{
				// 1st find the feature name, the cached FC id will be used then
				var fc = SearchFeatureClass(((IDataset)ftObj.ObjectClass).Name);
				if(fc == null)
				{
					return;
				}

				// find the survey point entry
				string table = typeof(GDB_FVToSP).Name;
				// Used only to carry the two keys into the SQL below; this object is never stored.
				var entry = new GDB_FVToSP(){FCID = fc.Id,FOID = ((IRow)ftObj).ObjId};

				// compose delete statement 
				string query = "DELETE FROM " + table + $" WHERE FCID={entry.FCID} AND FOID={entry.FOID} AND FVID={nVertexIndex}";
				// Delete before shifting, otherwise the shifted neighbour would share index n with
				// the old link.
				CreateCommand(query).ExecuteNonQuery();


				// check if the vertex has been deleted
				// and shift next entries
				if(bVertexDeleted)
				{
					var shape = AppUtilities.GetShape(ftObj, null, null);
					var pc = shape != null && shape.TryCast<IPointCollection>() ? (IPointCollection)shape : null;	
					// Shifts only when the index was not the last one. Example: 5 points and index
					// 2 turn links 3 and 4 into 2 and 3.
					if(pc != null && nVertexIndex < (pc.NumPoints - 1))
					{
						query = "UPDATE " + table + $" SET FVID=FVID-1 WHERE FCID={entry.FCID} AND FOID={entry.FOID} AND FVID>{nVertexIndex}";
						CreateCommand(query).ExecuteNonQuery();
					}
				}
			}
			catch(Exception ex)
			{
				log.Error(ex);
			}
		}
		/// <summary>
		///   Insert or update surveypoint link info into storage (sdb)
		/// </summary>
		/// <param name="ftObj"> feature object which owns the link </param>
		/// <param name="nVertexIndex"> vertex index inside the feature </param>
		/// <param name="nSurveyPtId"> survey point storage id </param>
	    /// <param name="bNewVertex"> new vertex inserted, not just linked to a existing one </param>
		public void InsertSurveyPointLink(IObject ftObj, int nVertexIndex, int nSurveyPtId, bool bNewVertex = true)
		{
			try
			{
				// 1st find the feature name, the cached FC id will be used then
				// create feature class name if not existing (true: add)
				var fc = SearchFeatureClass(((IDataset)ftObj.ObjectClass).Name, true);

				// check if new vertex has been inserted
				// and shift next entries
                var shape = AppUtilities.GetShape(ftObj, null, null);
                var pc = shape != null && shape.TryCast<IPointCollection>() ? (IPointCollection)shape : null;
                var entry = new GDB_FVToSP(){FCID = fc.Id, FOID = ((IRow)ftObj).ObjId, FVID = nVertexIndex, SPID = nSurveyPtId};
			    // Shift before inserting so index n is free for the new link. Example: inserting
			    // at 1 in a 4-point shape moves links 1 and 2 to 2 and 3. An index at the end, or
			    // a shape that is not a point collection, shifts nothing.
			    if (bNewVertex && pc != null && nVertexIndex < (pc.NumPoints - 1))
			    {
			        string table = typeof(GDB_FVToSP).Name;
			        string query = "UPDATE " + table +
			                       $" SET FVID=FVID+1 WHERE FCID={entry.FCID} AND FOID={entry.FOID} AND FVID>={nVertexIndex}";
			        CreateCommand(query).ExecuteNonQuery();
			    }

				// compose the entry and insert (or update)
				Insert(entry);
			}
			catch(Exception ex)
			{
				log.Error(ex);
			}
		}

		/// <summary>
		///   Update or insert a new entry at the specified position
		/// </summary>
		/// <param name="ftObj"> feature object which holds the 1st two keys, FCID & OID </param>
		/// <param name="nVertexIndex"> vertex index of the 3rd key </param>
		/// <param name="nSurveyPtId"> survey point storage id </param>
		public void UpdateSurveyPointLink(IObject ftObj, int nVertexIndex, int nSurveyPtId)
		{
			try
			{
				// A survey point id of 0 means unlink, matching the 0 that GetLinkedSurveyPointId
				// returns for "none".
				if(nSurveyPtId == 0)
				{
					RemoveSurveyPointLink(ftObj, nVertexIndex, false);
				}
				else
				{
					// 1st find the feature name, the cached FC id will be used then
					// create feature class name if not existing (true: add)
					var fc = SearchFeatureClass(((IDataset)ftObj.ObjectClass).Name, true);

					// Never shifts other vertices; only this vertex's link is added or replaced.
					if(GetLinkedSurveyPointId(ftObj, nVertexIndex) == 0)
					{
						var entry = new GDB_FVToSP(){FCID = fc.Id, FOID = ((IRow)ftObj).ObjId, FVID = nVertexIndex, SPID = nSurveyPtId};
                        Insert(entry);
					}
					else
					{
						// compose update statement 
						string table = typeof(GDB_FVToSP).Name;
						// The key columns are rewritten with their own values, so only SPID
						// changes.
						string query = "UPDATE " + table + $" SET FCID={fc.Id},FOID={((IRow)ftObj).ObjId},FVID={nVertexIndex},SPID={nSurveyPtId}" +
										$" WHERE FCID={fc.Id} AND FOID={((IRow)ftObj).ObjId} AND FVID={nVertexIndex}";
						CreateCommand(query).ExecuteNonQuery();
					}
				}
			}
			catch(Exception ex)
			{
				log.Error(ex);
			}
		}

		/// <summary>
		///   Search for a FeatureClass and return it. If not exist then create a new
		///   FeatureClass if bAdd=true. The feature class name is used to re-connect.
		///   to SurveyPoints when a feature is loaded from the geodatabase
		/// </summary>
		/// <param name="strClassName"> name of the featureclass </param>
		/// <param name="bAdd"> true: add new class into DB </param>
		/// <returns>
		///   null: could not be found 
		/// </returns>
		public GDB_FeatureClass SearchFeatureClass(string strClassName, bool bAdd = false)
		{
		    // Exact name match. With bAdd the inserted row gets its Id from Insert, and callers
		    // read fc.Id straight after.
		    var ft = Table<GDB_FeatureClass>().Where(x => x.Name == strClassName).FirstOrDefault();
		    if (ft == null & bAdd)
		    {
                ft = new GDB_FeatureClass { Name = strClassName };
		        Insert(ft);
		    }
		    return ft;
		}


		/// <summary>
		/// Gets the xpos post processing items.
		/// </summary>
		/// <returns>The xpos post processing items.</returns>
		public IEnumerable<SDB_XposPostProcessing> GetXposPostProcessingItems()
		{
			lock (locker)
			{
				// ToList runs the query while the lock is held; a lazy table query would only run
				// after the lock is released.
				return Table<SDB_XposPostProcessing>().ToList();
			}
		}

		/// <summary>
		/// Gets the xpos post processing items.
		/// </summary>
		/// <returns>The xpos post processing items.</returns>
		public List<SDB_XposPostProcessing> GetXposPostProcessingItems(SDB_XposPostProcessing item)
		{
			lock (locker)
			{
				var lst = Table<SDB_XposPostProcessing>().Where (x => x.ObjectState == item.ObjectState).ToList ();
				// A null or empty file name matches every file; otherwise the match is exact and
				// case-sensitive.
				if (item.RawObservationsFile != null && item.RawObservationsFile.Length > 0)
				    //we need to make sure the referenced file is also present
					lst = lst.Where (x => x.RawObservationsFile.Equals (item.RawObservationsFile)).ToList ();
				return lst;
			}
		}

		/// <summary>
		/// Remove the xpos post processed points.
		/// </summary>
		/// <param name="itms">The list of SPD_XPosPostProcessing.</param>
		public void RemoveXposPostProcessedPoints(List<SDB_XposPostProcessing> itms = null)
		{
			lock (locker)
			{
				// remove all previously completed
			    if (itms == null)
			    {
			        var it =
			            Table<SDB_XposPostProcessing>().Where(x => x.ObjectState == SDB_XposPostProcessing.XposState.Completed).ToList();
			        itms = it;
			    }

				if(itms != null)
				{
					foreach (var item in itms)
					{
						Delete (item);
					}
				}
			}
		}

		/// <summary>
		/// Saves the xpos post processing item.
		/// </summary>
		/// 
		/// <returns>The xpos post processing item.</returns>
		/// <param name="item">Item.</param>
		public int SaveXposPostProcessingItem(SDB_XposPostProcessing item)
		{
			lock (locker)
			{
			    // An Id above 0 marks a stored row. A new item gets the same timestamp for
			    // StartDate and ChangeDate.
			    if (item.Id > 0)
			    {
			        item.ChangeDate = DateTime.Now;
			        Update(item);
			    }
			    else
			    {
			        item.ChangeDate = item.StartDate = DateTime.Now;
			        Insert(item);
			    }
			    return item.Id;
			}
		}

		/// <summary>
		/// Saves the survey point item.
		/// </summary>
		/// 
		/// <returns>The survey point item id.</returns>
		/// <param name="item">Item.</param>
		public int SaveSurveyPointItem(SDB_SurveyPoint item)
		{
			lock (locker)
			{
				// Update only, so the point must already be stored, for example by the SurveyPoint
				// constructor.
				Update(item);
				return item.Id;
			}
		}


		/// <summary>
		/// Gets the survey point item.
		/// </summary>
		/// <returns>The survey point item.</returns>
		/// <param name="name">Name.</param>
		public SDB_SurveyPoint GetSurveyPointItem(string name)
		{
			lock (locker)
			{
				// Returns the first exact match; names are not enforced to be unique here.
				var it = Table<SDB_SurveyPoint>().Where(x => x.Name.Equals(name)).FirstOrDefault();
			    return it;
			}
		}

		#endregion
	}

}
