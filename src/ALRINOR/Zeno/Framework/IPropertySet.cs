/*
 * Named, nestable property group. Parent links to the enclosing group, values are stored and read
 * by name, and Get has an overload that takes a default value.
 */
using System.Collections.Generic;

namespace ALRINOR.Zeno.Framework
{
    public interface IPropertySet
    {
        /// <summary>
        /// 名称
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// 上级属性组
        /// </summary>
        IPropertySet Parent { get; }

        /// <summary>
        /// 属性集合
        /// </summary>
        IEnumerable<IProperty> Properties { get; }

        void Set(string strName, object objVal);

        /// <param name="strName">参数名称</param>
        object Get(string strName);

        object Get(string strName, object obDefaultValue);

        bool Remove(string strName);
    }
}
