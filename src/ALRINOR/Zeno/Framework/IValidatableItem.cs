/*
 * Gives an item a settable flag saying whether it is valid.
 */
namespace ALRINOR.Zeno.Framework
{
	public interface IValidatableItem
	{
        bool IsValid { get; set; }
	}
}
