namespace ALRINOR.Zeno {
	#region Usings
	using System.Runtime.InteropServices;
	#endregion	

	/// <summary>
	/// Extended statusbar of a survey engine.
	/// </summary>
	[ComVisibleAttribute(true)]
	[InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
	[GuidAttribute("FA613ED5-8CA1-433a-9769-D2A189ABDD06")]	
	public interface ISurveyStatusbar2 : ISurveyStatusbar {
		/// <summary>	
		/// Redraws the statusbar
		/// </summary>  
		void Refresh();
	}
}
