/*
 * Keeps the realtime data servers in memory and reads or writes the whole list to one XML file
 * through XmlFormatter. Lookups, replacement and removal go by server ID, while name checks ignore
 * case; changes reach the file only through Save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ALRINOR.Zeno.Utilities;

namespace ALRINOR.Zeno.GNSS.Realtime
{
	/// <summary>
	/// The list of realtime data servers (NTRIP casters and plain IP servers), kept in one XML file.
	/// </summary>
	internal class RealtimeDataServerManager
	{
		private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		private readonly string m_strFileName;
		private List<RealtimeDataServer> m_lstServers = new List<RealtimeDataServer>();

		public RealtimeDataServerManager(string strFileName)
		{
			m_strFileName = strFileName;
		}

		public int Count
		{
			get { return m_lstServers.Count; }
		}

		public RealtimeDataServer this[int nIndex]
		{
			get { return m_lstServers[nIndex]; }
		}

		public RealtimeDataServer QueryServer(Guid id)
		{
			// Gives the first server with the ID, or null when none has it.
			return m_lstServers.Find(s => s.ID == id);
		}

		public void AddServer(RealtimeDataServer server)
		{
			m_lstServers.Add(server);
		}

		/// <summary>
		/// Puts server in the place of the one with the given ID.
		/// </summary>
		public void UpdateServer(Guid id, RealtimeDataServer server)
		{
			// An unknown ID changes nothing; the new server takes the old one's index even if its
			// own ID differs.
			int nIndex = m_lstServers.FindIndex(s => s.ID == id);
			if (nIndex >= 0)
				m_lstServers[nIndex] = server;
		}

		public void RemoveServer(Guid id)
		{
			// Removes every server with this ID, duplicates included.
			m_lstServers.RemoveAll(s => s.ID == id);
		}

		public bool IsServerNameUnique(string strName)
		{
			// Case is ignored: Caster and CASTER count as the same name.
			return !m_lstServers.Exists(s => string.Equals(s.Name, strName, StringComparison.OrdinalIgnoreCase));
		}

		public void Load()
		{
			// A missing file leaves the list as it is, as does a file that deserializes to null.
			if (!File.Exists(m_strFileName))
				return;
			using (var oFile = File.Open(m_strFileName, FileMode.Open, FileAccess.Read))
			{
				using (XmlFormatter oFormatter = new XmlFormatter(XmlFormatter.CreateReader(oFile)))
				{
					var lstServers = (List<RealtimeDataServer>)oFormatter.Deserialize("RealtimeDataServers", new Type[] { typeof(List<RealtimeDataServer>), typeof(RealtimeDataServer) });
					if (lstServers != null)
						m_lstServers = lstServers;
				}
			}
		}

		public void Save()
		{
			string strDir = Path.GetDirectoryName(m_strFileName);
			if (!string.IsNullOrEmpty(strDir) && !Directory.Exists(strDir))
				Directory.CreateDirectory(strDir);
			// FileMode.Create overwrites the old file.
			using (var oFile = File.Open(m_strFileName, FileMode.Create, FileAccess.Write))
			{
				using (XmlFormatter oFormatter = new XmlFormatter(XmlFormatter.CreateWriter(oFile)))
				{
					oFormatter.Serialize("RealtimeDataServers", m_lstServers);
				}
			}
		}
	}
}
