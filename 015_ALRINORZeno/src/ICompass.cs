namespace ALRINOR.Zeno {
    /// <summary>
    /// The device compass: a sensor whose Value is the heading, with its value and accuracy events.
    /// </summary>
    public interface ICompass : ISensor, ISensorEvents {
    }
}
