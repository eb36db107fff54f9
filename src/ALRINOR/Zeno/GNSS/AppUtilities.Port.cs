using ALRINOR.Zeno.Ports;

namespace ALRINOR.Zeno.GNSS
{
	internal static partial class AppUtilities
	{
		/// <summary>
		/// The port a new receiver device starts with; the antenna search sets its address.
		/// </summary>
		public static IVirtualPort GetNewPort()
		{
			return new BluetoothPort();
		}
	}
}
