/*
 * Exposes an OnError event for page validation failures.
 */
namespace ALRINOR.Zeno.Framework
{
    public interface IPageValidationEvents
    {
        event PageValidationEvents.OnErrorEventHandler OnError;
    }
}
