#pragma warning disable 1591

namespace ALRINOR.Zeno.SurveySystems {
	
	
	/// <summary>
	///  Maps the survey systems' resource names to their resource ID's.
	/// </summary>
	public class Resource {
		
		public class Raw
		{
			
			// aapt resource value: 0x7f0c1000
			public const int GNSSCursor = 2131496960;
			
			// aapt resource value: 0x7f0c1001
			public const int GNSSCursorNoPosition = 2131496961;
			
			private Raw()
			{
			}
		}
	}
}
