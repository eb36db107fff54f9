/*
 * Static access to the app's style resource IDs, plus a slot for whichever activity was last
 * recorded as active.
 */
using Android.App;
using Android.Content;
using ALRINOR.Zeno.AppCore;

namespace ALRINOR.Zeno.Framework
{
	public class ThemeManager
	{
		public static int ActivityTheme
		{
			get
			{
				return Resource.Style.ZenoTheme;
			}
		}

		public static int DialogTheme
		{
			get
			{
				return Resource.Style.ZenoTheme_Dialog;
			}
		}

		public static int ViewmModelPopUpTheme 
		{
		    get
		    {
		        return Resource.Style.ZenoTheme_ViewModelPopup;
		    }
		}

		/// <summary>
		/// Shared by all callers; it holds whatever was last assigned through ActiveView, and
		/// nothing here clears it.
		/// </summary>
		static Activity m_activityCurrent;


		public static Activity ActiveView
		{
			get
			{
				return m_activityCurrent;
			}
			set
			{
				m_activityCurrent = value;
			}

		}
	}
}
