/*
 * Events raised when a property set gains a new property or overwrites an existing one.
 */
namespace ALRINOR.Zeno.Framework
{
    public interface IPropertySetEvents
    {
        /// <summary>
        /// Propertiesに新規で登録した際のイベント
        /// </summary>
        event PropertySetEvents.OnPropertyAdded OnPropertyAdded;

        /// <summary>
        /// Propertiesの内容を上書きした際のイベント
        /// </summary>
        event PropertySetEvents.OnPropertyChanged OnPropertyChanged;
    }
}
