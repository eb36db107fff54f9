/*
 * Navigation contract: register a holder instance, show a view by type, and close a view with or
 * without animation.
 */
namespace ALRINOR.Zeno.Framework
{
    public interface IZenoNavigation
    {
        void SetNavigationInstanceHolder<T>(T instance);

        void ShowView<T>();

        void CloseView(bool animated);
    }
}
