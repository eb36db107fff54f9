namespace ALRINOR.Zeno.GNSS.Devices
{
    /// <summary>
    /// Marks a receiver with a SiRFstar chipset (the Zeno 20 internal GPS), whose data logger
    /// keeps no position accuracy estimate.
    /// </summary>
    internal interface ISirfStarDevice
    {
    }
}
