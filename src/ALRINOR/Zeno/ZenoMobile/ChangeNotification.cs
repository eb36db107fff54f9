namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// Cookies of the change notifications the view models listen for.
    /// </summary>
    public static class ChangeNotification
    {
        public enum Type
        {
            SelectionChanged
        }
    }
}
