using System.Collections.Generic;

namespace ALRINOR.Zeno.UIControls.Platform.Android
{
    /// <summary>
    /// Maps an item type to the layout of its template; registered in the IoC container and read
    /// by DataTemplateSelector.
    /// </summary>
    public interface IDataTemplateDictionary : IDictionary<System.Type, int>
    {
    }
}
