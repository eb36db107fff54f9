/*
 * Lets dialog content refuse an Ok close; visible only inside this assembly.
 */
namespace ALRINOR.Zeno.Framework
{
    internal interface ICloseQuery
    {
        bool CanCloseOnOk();
    }
}
