/*
 * Contract for a host that is given a view-model request to show.
 */
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.Framework
{
	public interface IFragmentHost
	{
        bool Show(MvxViewModelRequest Request);
    }
}
