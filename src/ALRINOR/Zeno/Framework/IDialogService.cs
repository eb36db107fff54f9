/*
 * Opens a dialog view model of type T and reports its outcome to an IDialogMessage callback,
 * returning the dialog. T must implement IDialog. Each generic form accepts parameters in four
 * ways: none, a plain object, a string dictionary or an IMvxBundle.
 */
using MvvmCross.Core.ViewModels;
using System;
using System.Collections.Generic;

namespace ALRINOR.Zeno.Framework
{
    public interface IDialogService
    {
        IDialog ShowDialogViewModel<T>(Action<IDialogMessage> callback) where T : IDialog;
        IDialog ShowDialogViewModel<T>(Action<IDialogMessage> callback, object parameterValuesObject) where T : IDialog;
        IDialog ShowDialogViewModel<T>(Action<IDialogMessage> callback, IDictionary<string, string> parameterValues) where T : IDialog;
        IDialog ShowDialogViewModel<T>(Action<IDialogMessage> callback, IMvxBundle parameterBundle) where T : IDialog;

        /// <summary>
        /// The same four parameter forms, with a second type argument that has no constraint.
        /// </summary>
        IDialog ShowDialogViewModel<T, C>(Action<IDialogMessage> callback) where T : IDialog;
        IDialog ShowDialogViewModel<T, C>(Action<IDialogMessage> callback, object parameterValuesObject) where T : IDialog;
        IDialog ShowDialogViewModel<T, C>(Action<IDialogMessage> callback, IDictionary<string, string> parameterValues) where T : IDialog;
        IDialog ShowDialogViewModel<T, C>(Action<IDialogMessage> callback, IMvxBundle parameterBundle) where T : IDialog;
    }
}
