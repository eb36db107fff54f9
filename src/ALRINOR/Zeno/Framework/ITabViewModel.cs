/*
 * Holds a settable list of view models that serve as tabs.
 */
using MvvmCross.Core.ViewModels;
using System.Collections.Generic;

namespace ALRINOR.Zeno.Framework
{
    public interface ITabViewModel
    {
        List<IMvxViewModel> TabItems { get; set; }
    }
}
