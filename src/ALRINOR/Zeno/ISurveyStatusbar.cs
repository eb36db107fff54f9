namespace ALRINOR.Zeno {
	#region Usings
	using System;
	using System.Runtime.InteropServices;
	#endregion	

	/// <summary>
	/// Statusbar of a survey engine, embedded into a parent window.
	/// </summary>
	[ComVisibleAttribute(true)]
	[InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
	[GuidAttribute("EC9AFDAF-37FA-451f-AEDC-3F2902A44393")]	
	public interface ISurveyStatusbar {
		/// <summary>	
		/// Caption of the statusbar
		/// </summary>  
		string Caption {
			// The statusbar is embedded into another window through SetParentWindow.
			get;
			set;
		}

		/// <summary>	
		/// Window handle of the statusbar
		/// </summary>  
		IntPtr WindowHandle {
			// This is a raw handle, so its value is only meaningful on the window's own platform.
			get;
		}

		/// <summary>	
		/// Docking style of the statusbar inside its parent window
		/// </summary>  
		DockingStyle DockingStyle {
			// The docking style decides how the statusbar fits inside its parent window.
			get;
			set;
		}

		void Show();
		void Hide();
		bool IsVisible();
		/// <summary>
		/// The statusbar is embedded into the window identified by hwnd.
		/// </summary>
		void SetParentWindow(IntPtr hwnd);
		/// <summary>
		/// Here cx and cy are width and height, while x and y give the position.
		/// </summary>
		void SetPosition(int x, int y, int cx, int cy);
		/// <summary>
		/// Returns the same four values that SetPosition takes, through out parameters.
		/// </summary>
		void GetPosition(out int x, out int y, out int cx, out int cy);
	}
}
