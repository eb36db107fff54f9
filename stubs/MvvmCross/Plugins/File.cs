// Stand-in for the MvvmCross 4.x File plugin (MvvmCross.Plugins.File, .Droid) and MvvmCross.Plugins: the app's files import
// these namespaces, and no code stores a file through the plugin.
namespace MvvmCross.Plugins
{
	public interface IMvxPlugin
	{
		void Load();
	}
}

namespace MvvmCross.Plugins.File
{
	public interface IMvxFileStore
	{
	}
}

namespace MvvmCross.Plugins.File.Droid
{
	public class Plugin : IMvxPlugin
	{
		public void Load()
		{
		}
	}
}
