using System.Runtime.InteropServices;
namespace ALRINOR.Zeno {
	/// <summary>
	/// Determines how the contents of an autoscroll container fits inside its client area.
	/// </summary>	
	[ComVisible(true), GuidAttribute("4FF2EE97-0564-4c1c-8796-97AFE37A97F8")]
	public enum DockingStyle {
		/// <summary>
		/// A control in application aligns to the tabbed document interface (TDI) parent container's client using the top, left, bottom, and right margins.
		/// </summary>	
		None,
		/// <summary>
		/// Values follow declaration order from None = 0, so inserting a member renumbers every
		/// member after it.
		/// </summary>
		Top,
		Bottom,
		Left,
		Right,
		Fill,
	}
}
