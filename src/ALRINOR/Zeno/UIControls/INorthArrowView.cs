/*
 * Declares a view with a settable azimuth and a parameterless click event, whose delegate type is
 * nested in an abstract class.
 */
namespace ALRINOR.Zeno.UIControls
{
    public abstract class NorthArrowViewEvents
    {
        public delegate void OnClickedEventHandler();
    }

    public interface INorthArrowViewEvents
    {
        event NorthArrowViewEvents.OnClickedEventHandler OnClicked;
    }

    public interface INorthArrowView : INorthArrowViewEvents
    {
        double Azimuth { get; set; }
    }
}
