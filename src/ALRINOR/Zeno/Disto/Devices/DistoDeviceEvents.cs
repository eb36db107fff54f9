/*
 * Declares the delegate signatures for a Disto device's connection-lost, leveled and
 * point-measured events.
 */
namespace ALRINOR.Zeno.Disto.Devices
{
    public abstract class DistoDeviceEvents
    {

        #region delegates

        public delegate void OnConnectionLostHandler(DistoPingResult result);

        public delegate void OnDeviceLeveledHandler(bool bLeveled);

        /// <summary>
        /// DistoDevice passes a null bmpImage for polar measurements that come without an image.
        /// </summary>
        public delegate void OnPointMeasuredHandler(double dHz, double dV, double dDist, byte[] bmpImage);

        #endregion
    }
}
