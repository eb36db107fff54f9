using System.Collections.Generic;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.ZenoMobile
{
	/// <summary>
	/// Holds the progress tokens of the imports that run in the background.
	/// </summary>
	public static class ProgressCancellationTokenManager
	{
		private static readonly List<IProgressTransaction> s_tokens = new List<IProgressTransaction>();

		public static IProgressTransaction Add(IProgressTransaction token)
		{
			lock (s_tokens)
				s_tokens.Add(token);
			return token;
		}
	}
}
