/*
 * Builds a fresh survey database in a temp file and checks two of its stores: survey points must
 * get distinct positive ids and keep saved fields across a close and reopen, and a feature class
 * is added only when asked and keeps its id.
 */
using System;
using System.IO;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Survey;
using SQLite.Net.Interop;
using SQLite.Net.Platform.XamarinAndroid;
using Xunit;

namespace ZenoMobile.Tests
{
	/// <summary>The project's survey database (StorageSystem over SQLite), set up as a new project's is.</summary>
	public class SurveyDatabaseTests
	{
		private static StorageSystem NewDatabase(out string path)
		{
			// A GUID per call keeps tests from sharing a file, so each starts with empty tables.
			path = Path.Combine(Path.GetTempPath(), "zeno-sdb-" + Guid.NewGuid().ToString("N") + ".sdb");
			var db = new StorageSystem(new SQLitePlatformAndroid(), path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create);
			db.CreateTable<GDB_Version>();
			db.CreateTable<GDB_FeatureClass>();
			db.CreateTable<SDB_SurveyPoint>();
			db.CreateTable<SDB_OrthoOffsets>();
			db.CreateTable<GDB_FVToSP>();
			db.Insert(new GDB_Version());
			return db;
		}

		[Fact]
		public void MeasuredSurveyPointsGetTheirOwnIdsAndAreFoundAgainAfterReopening()
		{
			StorageSystem db = NewDatabase(out string path);
			var first = new SurveyPoint(db, new SDB_SurveyPoint { Name = "P1" });
			var second = new SurveyPoint(db, new SDB_SurveyPoint { Name = "P2" });
			Assert.True(first.Id > 0);
			Assert.NotEqual(first.Id, second.Id);
			first.Remarks = "checked";
			first.Save();
			db.Close();

			// Opened without Create, so this only works on the file the first connection wrote and
			// closed.
			var reopened = new StorageSystem(new SQLitePlatformAndroid(), path, SQLiteOpenFlags.ReadWrite);
			SDB_SurveyPoint row = reopened.GetSurveyPointItem("P1");
			Assert.Equal(first.Id, row.Id);
			Assert.Equal("checked", row.Remarks);
			reopened.Close();
		}

		[Fact]
		public void FeatureClassIsAddedOnceAndKeepsItsId()
		{
			StorageSystem db = NewDatabase(out _);
			Assert.Null(db.SearchFeatureClass("Roads"));
			// Passing true adds the missing class and returns it; the later Roads search must
			// return that id, not a new row.
			short roads = db.SearchFeatureClass("Roads", true).Id;
			short rivers = db.SearchFeatureClass("Rivers", true).Id;
			Assert.NotEqual(roads, rivers);
			Assert.Equal(roads, db.SearchFeatureClass("Roads", true).Id);
		}
	}
}
