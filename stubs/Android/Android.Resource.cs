// Stand-in for the Android platform (Mono.Android): the framework's own resource ids (android.R).
namespace Android
{
	public static class Resource
	{
		/// <summary>
		/// Holds only nine of the platform's view ids. Other android.R ids are not defined here.
		/// </summary>
		public static class Id
		{
			public const int Home = 16908332;
			public const int Content = 16908290;
			public const int TabContent = 16908305;
			public const int TabHost = 16908306;
			public const int Tabs = 16908307;
			public const int Title = 16908310;
			public const int Text1 = 16908308;
			public const int Text2 = 16908309;
			public const int List = 16908298;
		}

		public static class Drawable
		{
			public const int IcMenuAdd = 17301555;
			public const int IcMenuDelete = 17301564;
			public const int IcMenuHelp = 17301568;
			public const int IcMenuShare = 17301586;
		}

		public static class Style
		{
			public const int ThemeHoloDialog = 16973935;
		}

		public static class Layout
		{
			public const int SimpleListItem1 = 17367043;
		}
	}
}

namespace Android
{
	public static class Manifest
	{
		public static class Permission
		{
			public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
			public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
			public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
			public const string Bluetooth = "android.permission.BLUETOOTH";
		}
	}
}
