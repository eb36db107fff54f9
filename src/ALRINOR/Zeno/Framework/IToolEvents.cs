/*
 * Events for a change in a tool's state or in its bitmap.
 */
namespace ALRINOR.Zeno.Framework
{
    public interface IToolEvents
    {
        event ToolEvents.OnStateChangedEventHandler OnStateChanged;
        event ToolEvents.OnBitmapChangedEventHandler OnBitmapChanged;
    }
}
