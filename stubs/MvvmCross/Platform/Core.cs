// Stand-in for MvvmCross 4.x MvvmCross.Platform.Core (MvxSingleton, IMvxMainThreadDispatcher), MvvmCross.Platform.Platform (MvxTrace) and the plugin manager.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MvvmCross.Platform.Core
{
	public interface IMvxMainThreadDispatcher
	{
		bool RequestMainThreadAction(Action action);
	}

	// 4.x: the object created first of a singleton kind is its Instance
	public abstract class MvxSingleton<TInterface> : IDisposable where TInterface : class
	{
		public static TInterface Instance { get; private set; }

		protected MvxSingleton()
		{
			Instance = this as TInterface;
		}

		public void Dispose()
		{
			if (ReferenceEquals(Instance, this))
				Instance = null;
		}
	}

	public abstract class MvxMainThreadDispatcher : MvxSingleton<IMvxMainThreadDispatcher>
	{
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(MvxMainThreadDispatcher));

		// an exception thrown by a posted action is logged, as 4.x traces it, and does not stop the loop
		protected static void ExceptionMaskedAction(Action action)
		{
			try
			{
				action();
			}
			catch (TargetInvocationException e)
			{
				log.Error(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				log.Error(e);
			}
		}
	}
}

namespace MvvmCross.Platform.Platform
{
	public static class MvxTrace
	{
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger("MvxTrace");

		public static void Trace(string message, params object[] args)
		{
			log.Debug(args.Length == 0 ? message : string.Format(message, args));
		}
	}
}

namespace MvvmCross.Platform.Plugins
{
	public interface IMvxPluginLoader
	{
		void EnsureLoaded();
	}

	public interface IMvxPluginManager
	{
		void EnsurePluginLoaded<TType>() where TType : IMvxPluginLoader;
	}

	public class MvxPluginManager : IMvxPluginManager
	{
		private readonly HashSet<Type> m_loaded = new HashSet<Type>();

		public void EnsurePluginLoaded<TType>() where TType : IMvxPluginLoader
		{
			if (m_loaded.Add(typeof(TType)))
				((IMvxPluginLoader)Mvx.IocConstruct(typeof(TType))).EnsureLoaded();
		}
	}
}

namespace MvvmCross.Platform.UI
{
	public enum MvxVisibility
	{
		Visible,
		Collapsed,
		Hidden
	}
}
