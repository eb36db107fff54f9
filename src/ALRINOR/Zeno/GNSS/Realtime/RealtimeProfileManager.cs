using System;
using System.Collections.Generic;
using System.IO;

namespace ALRINOR.Zeno.GNSS.Realtime
{
	/// <summary>
	/// Holds the realtime profiles kept in one folder (a file per profile) and the current one.
	/// </summary>
	internal class RealtimeProfileManager
	{
		private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		private const string c_strExtension = ".rtk";

		private readonly string m_strPath;
		private readonly List<IRealtimeProfile> m_lstProfiles = new List<IRealtimeProfile>();
		private IRealtimeProfile m_currentProfile;

		public event RealtimeProfileManagerEvents.OnCurrentProfileChangedEventHandler OnCurrentProfileChanged;

		public RealtimeProfileManager(string strPath)
		{
			m_strPath = strPath;
		}

		public string Path
		{
			get { return m_strPath; }
		}

		public int Count
		{
			get { return m_lstProfiles.Count; }
		}

		public IRealtimeProfile this[int nIndex]
		{
			get { return m_lstProfiles[nIndex]; }
		}

		/// <summary>
		/// The profile in use. Setting it deactivates the one before and activates and saves the new
		/// one, so the choice survives a restart.
		/// </summary>
		public IRealtimeProfile CurrentProfile
		{
			get
			{
				return m_currentProfile;
			}
			set
			{
				if (m_currentProfile == value)
					return;
				if (m_currentProfile != null)
				{
					m_currentProfile.Deactivate();
					SaveProfile(m_currentProfile);
				}
				m_currentProfile = value;
				if (m_currentProfile != null)
				{
					m_currentProfile.Activate();
					SaveProfile(m_currentProfile);
				}
				if (OnCurrentProfileChanged != null)
					OnCurrentProfileChanged(m_currentProfile);
			}
		}

		/// <summary>
		/// Reads every profile file of the folder; the active one becomes current.
		/// </summary>
		public void Load()
		{
			m_lstProfiles.Clear();
			m_currentProfile = null;
			if (!Directory.Exists(m_strPath))
				return;
			string[] files = Directory.GetFiles(m_strPath, "*" + c_strExtension);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string strFile in files)
			{
				try
				{
					RealtimeProfile profile = new RealtimeProfile(strFile);
					profile.Load();
					m_lstProfiles.Add(profile);
					if (profile.Active && m_currentProfile == null)
						m_currentProfile = profile;
				}
				catch (Exception ex)
				{
					log.Error(string.Format("Realtime profile {0} could not be read.", strFile), ex);
				}
			}
		}

		public void Save()
		{
			foreach (IRealtimeProfile profile in m_lstProfiles)
				SaveProfile(profile);
		}

		/// <summary>
		/// A new, empty profile whose file lies in the manager's folder; it joins the list only
		/// through InsertProfile.
		/// </summary>
		public IRealtimeProfile CreateProfile()
		{
			RealtimeProfile profile = new RealtimeProfile();
			profile.FileName = System.IO.Path.Combine(m_strPath, profile.ID.ToString() + c_strExtension);
			return profile;
		}

		public IRealtimeProfile QueryProfile(Guid id)
		{
			return m_lstProfiles.Find(p => p.ID == id);
		}

		public void InsertProfile(int nIndex, IRealtimeProfile profile)
		{
			if (string.IsNullOrEmpty(profile.FileName))
				profile.FileName = System.IO.Path.Combine(m_strPath, profile.ID.ToString() + c_strExtension);
			m_lstProfiles.Insert(nIndex, profile);
		}

		/// <summary>
		/// Removes the profile and its file.
		/// </summary>
		public void RemoveProfile(Guid id)
		{
			IRealtimeProfile profile = QueryProfile(id);
			if (profile == null)
				return;
			if (profile == m_currentProfile)
				CurrentProfile = null;
			m_lstProfiles.Remove(profile);
			if (!string.IsNullOrEmpty(profile.FileName) && File.Exists(profile.FileName))
				File.Delete(profile.FileName);
		}

		/// <summary>
		/// True when another profile (another ID) already has this name.
		/// </summary>
		public bool ProfileExists(Guid id, string strName)
		{
			return m_lstProfiles.Exists(p => p.ID != id && string.Equals(p.Name, strName, StringComparison.OrdinalIgnoreCase));
		}

		private void SaveProfile(IRealtimeProfile profile)
		{
			try
			{
				if (!string.IsNullOrEmpty(profile.FileName) && m_lstProfiles.Contains(profile))
					profile.Save();
			}
			catch (Exception ex)
			{
				log.Error(null, ex);
			}
		}
	}
}
