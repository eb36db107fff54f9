// Stands in for SQLite.Net-PCL (SQLite.Net, SQLite.Net.Attributes, SQLite.Net.Interop, SQLite.Net.Platform.XamarinAndroid):
// hands on to the served sqlite-net-pcl (namespace SQLite).
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace SQLite.Net.Interop
{
	public interface ISQLitePlatform
	{
	}

	[Flags]
	public enum SQLiteOpenFlags
	{
		ReadOnly = 1, ReadWrite = 2, Create = 4,
		NoMutex = 0x8000, FullMutex = 0x10000,
		SharedCache = 0x20000, PrivateCache = 0x40000,
		ProtectionComplete = 0x00100000,
		ProtectionCompleteUnlessOpen = 0x00200000,
		ProtectionCompleteUntilFirstUserAuthentication = 0x00300000,
		ProtectionNone = 0x00400000
	}
}

namespace SQLite.Net.Platform.XamarinAndroid
{
	public class SQLitePlatformAndroid : SQLite.Net.Interop.ISQLitePlatform
	{
	}
}

namespace SQLite.Net.Attributes
{
	[AttributeUsage(AttributeTargets.Property)]
	public class PrimaryKeyAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class AutoIncrementAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class MaxLengthAttribute : Attribute
	{
		public MaxLengthAttribute(int length)
		{
			Value = length;
		}

		public int Value { get; private set; }
	}
}

namespace SQLite.Net
{
	/// <summary>
	/// sqlite-net reads only its own attributes. Before a type is first used, its mapping is made with the
	/// key the SQLite.Net attributes name: sqlite-net's implicit key (the property "Id"), auto-incremented
	/// when marked so.
	/// </summary>
	public class SQLiteConnection : SQLite.SQLiteConnection
	{
		private readonly HashSet<Type> m_mapped = new HashSet<Type>();

		/// <summary>
		/// sqlitePlatform is ignored in this stub, which opens the file through sqlite-net;
		/// SQLite.Net-PCL opens the database through the platform's SQLite API.
		/// </summary>
		public SQLiteConnection(Interop.ISQLitePlatform sqlitePlatform, string databasePath, Interop.SQLiteOpenFlags openFlags, bool storeDateTimeAsTicks = true)
			: base(databasePath, (SQLite.SQLiteOpenFlags)openFlags, storeDateTimeAsTicks)
		{
		}

		private void Map(Type type)
		{
			lock (m_mapped)
			{
				if (!m_mapped.Add(type))
				{
					return;
				}
			}
			// Only a property named Id becomes the key, through ImplicitPK, whichever property
			// carries PrimaryKey; SQLite.Net-PCL keys on the marked property itself.
			var key = type.GetProperties().FirstOrDefault(p => p.IsDefined(typeof(Attributes.PrimaryKeyAttribute), true));
			if (key == null)
			{
				return;
			}
			var flags = CreateFlags.ImplicitPK;
			if (key.IsDefined(typeof(Attributes.AutoIncrementAttribute), true))
			{
				flags |= CreateFlags.AutoIncPK;
			}
			GetMapping(type, flags);
		}

		public new CreateTableResult CreateTable<T>(CreateFlags createFlags = CreateFlags.None) where T : new()
		{
			Map(typeof(T));
			return base.CreateTable<T>(createFlags);
		}

		public new TableQuery<T> Table<T>() where T : new()
		{
			Map(typeof(T));
			return base.Table<T>();
		}

		public new int Insert(object obj)
		{
			Map(Orm.GetType(obj));
			return base.Insert(obj);
		}

		public new int Update(object obj)
		{
			Map(Orm.GetType(obj));
			return base.Update(obj);
		}

		public new int Delete(object objectToDelete)
		{
			Map(Orm.GetType(objectToDelete));
			return base.Delete(objectToDelete);
		}
	}
}
