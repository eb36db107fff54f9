/*
 * Property set for system settings, with an added Save.
 */
namespace ALRINOR.Zeno.Framework
{
    public interface ISystemSettings : IPropertySet
    {
        void Save();
    }
}
