namespace ALRINOR.Zeno.Measuring
{
	/// <summary>
	/// Names shared by the measuring screens.
	/// </summary>
	internal static class Constants
	{
		internal static class Notifications
		{
			/// <summary>
			/// Cookie of the notification that a reading's definition was edited.
			/// </summary>
			public const string ReadingDetailUpdate = "ReadingDetailUpdate";
		}
	}
}
