using System;
using System.Runtime.CompilerServices;
namespace ALRINOR.Zeno.GNSS.Realtime
{
	/// <summary>
	/// Realtime connection class for SBAS
	/// </summary>
	[Serializable()]
	internal class SBASConnection : IRealtimeSourceConnection
	{
		#region Methods

		/// <summary>
		/// Get the connection type
		/// </summary>
		public RealtimeSourceConnectionType Type
		{
			// SBAS needs no link settings, so the connection type is the only member.
			get{ return RealtimeSourceConnectionType.SBAS; }
		}

		#endregion Methods
	}
}
