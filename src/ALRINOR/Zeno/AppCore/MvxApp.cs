/*
 * Supplies the MvvmCross application object with nothing added to the base class.
 */
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.AppCore
{
	public class MvxApp : MvxApplication
	{
		public MvxApp()
		{
		}
	}
}
