namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// A property may hold a nested set as well as a value.
    /// </summary>
    public interface IProperty
    {
        /// <summary>
        /// 下级属性组
        /// </summary>
        IPropertySet PropertySet { get; }

        /// <summary>
        /// 属性的名称
        /// </summary>
        string Name { get; }

        /// <summary>
        /// 属性值
        /// </summary>
        object Value { get; }
    }
}
