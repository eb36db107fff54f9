/*
 * Holds one orientation point: ID, coordinates, measured distance and angles, and residuals; both
 * constructors start every measured value at NaN.
 */
namespace ALRINOR.Zeno.Disto {
    #region Usings
    using System;

    using ALRINOR.Zeno.SpatialReferences;
    using ALRINOR.Zeno.SurveyDevices;
    #endregion

    /// <summary>	
    /// Type for storing points used for orientation  
    /// </summary>
    class OrientationPoint {
        public int nId;
        public double dDistance; // distance value
        public Point Coordinates;

        public double dVerticalAngle;
        public double dResidualHeight;
       

        public double dHorizontalAngle;
        public double dResidualDistance;
        public double dResidualOrientation;

        /// <summary>
        /// Chains with ID -1 and NaN coordinates.
        /// </summary>
        public OrientationPoint()
            : this(-1, double.NaN, double.NaN, double.NaN) {
        }
        
        public OrientationPoint(int id, double x, double y, double z) {            
            nId = id;
            Coordinates = new Point { dX = x, dY = y, dZ = z };            
            // All six measured fields become NaN; test them with double.IsNaN, as == with NaN is
            // always false.
            dDistance = 
            dVerticalAngle = dResidualHeight =
            dHorizontalAngle = dResidualDistance = dResidualOrientation = Double.NaN;  
        }
    };
}
