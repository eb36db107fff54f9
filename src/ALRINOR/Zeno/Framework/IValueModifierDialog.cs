/*
 * Dialog view model with one untyped value that can be read or changed.
 */
namespace ALRINOR.Zeno.Framework
{
	public interface IValueModifierDialog:IDialogViewModel
	{
		object Value { get; set;}
	}
}
