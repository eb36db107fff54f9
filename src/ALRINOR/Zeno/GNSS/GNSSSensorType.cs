using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GNSS
{
	/// <summary>
	/// Defines the type of a GNSS sensor.
	/// </summary>
	[ComVisible(true)]
	[Guid("585D348A-BDE8-4EE8-AA27-F17062B30223")]
	public enum GNSSSensorType
	{
		/// <summary>
		/// Undefined.
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// GS05/GS06 sensor.
		/// </summary>
		GS0506 = 80,

		/// <summary>
		/// GG02plus sensor.
		/// </summary>
		GG02plus = 95,

		/// <summary>
		/// GG03 sensor.
		/// </summary>
		GG03 = 105,

		/// <summary>
		/// CS25 sensor.
		/// </summary>
		CS25 = 106,

		/// <summary>
		/// Zeno 20 internal sensor.
		/// </summary>
		Zeno20 = 115,

		/// <summary>
		/// GG04 sensor.
		/// </summary>
		GG04 = 122,

		/// <summary>
		/// SirfStarIV sensor.
		/// </summary>
		SirfStarIV = 1000,

		GG05 = 130,
		GNSSSensorType_GIS4000 = 131,
		HardwareiG = 132,
		NovatelFieldPC = 133,
		NovatelReceiver_VeriposExtended = 134,
		NovatelReceiver_VeripostJ23D = 135,
		NovatelReceiver_VeripostRTK = 136,
		NovatelReceiver_VeripostRTK9 = 137,
		OEM615 = 138,
		OEM615Internal = 139,
		Rover = 140,
		SR20 = 141,
		kGNSSSensorViva = 142
	}
}
