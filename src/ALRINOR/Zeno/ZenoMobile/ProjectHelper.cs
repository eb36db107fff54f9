using System;
using ALRINOR.SystemUtilities;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.ZenoMobile
{
	/// <summary>
	/// Imports project archives into the internal storage, one after the other.
	/// </summary>
	public class ProjectHelper
	{
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(ProjectHelper));

		private readonly IProgressTransaction m_progressToken;

		public ProjectHelper(IProgressTransaction progressToken)
		{
			m_progressToken = progressToken;
		}

		/// <summary>
		/// Each archive is loaded with the token the factory gives for its path and added to the
		/// progress of the whole import.
		/// </summary>
		public void ImportProjects(string[] projectPathes, Func<string, IProgressTransaction> createToken)
		{
			var prjManagement = (IProjectManagement)ZenoApp.GetInstance();
			for (int i = 0; i < projectPathes.Length; i++)
			{
				m_progressToken.ThrowIfCancellationRequested();
				var token = createToken(projectPathes[i]);
				m_progressToken.Add(token);
				var project = prjManagement.LoadArchive(projectPathes[i], StorageType.Internal, token);
				if (project == null)
					log.WarnFormat("{0} was not imported", projectPathes[i]);
			}
		}
	}
}
