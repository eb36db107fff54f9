/*
 * Registers a fragment host under an interface-name string.
 */
namespace ALRINOR.Zeno.Framework
{
	public interface IFragmentPresenter
	{
        void Register(string InterfaceName, IFragmentHost Host);
	}
}
