using System.Runtime.InteropServices;
namespace ALRINOR.Zeno {
	/// <summary>
	/// External events to get notified for all the <see cref="ISurveyStatusbar">statusbars</see>.
	/// </summary>
	[ComVisibleAttribute(true)]
	[InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
	[GuidAttribute("65167E78-658E-49BC-96F1-F7218D5498A4")]	
	public interface _ISurveyStatusbarEvents
	{
        //
		// Holders to the events.
		//
		
		/// <summary>
		/// Called when the statusbar has been closed.
		/// </summary>
		void OnStatusbarClosed();
	}
}
