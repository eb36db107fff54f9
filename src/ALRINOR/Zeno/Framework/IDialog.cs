/*
 * Dialog view model contract: Ok, Cancel and custom commands, an exit hook, and Close with a hint
 * that defaults to NoCommand.
 */
using MvvmCross.Core.ViewModels;
using System.Windows.Input;


namespace ALRINOR.Zeno.Framework
{
    public interface IDialog : IMvxViewModel
    {
        ICommand OkCommand { get; }

        ICommand CancelCommand { get; }

        ICommand CustomCommand { get; }

        void OnExit();

        void Close(string hint = DialogAutoClose.NoCommand);
    }
}
