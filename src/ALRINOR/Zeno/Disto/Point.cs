namespace ALRINOR.Zeno.Disto {
	/// <summary>	
	///  DISTO Laser device address format: 
	///  ID: 0, X = 2.33456, Y = 5.34566, Z = 7.2458
	/// </summary>
	internal struct Point {
		/// <summary>
		/// Coordinates start as NaN in OrientationPoint until they are set.
		/// </summary>
		public double dX;
		public double dY;
		public double dZ;
	}
}
