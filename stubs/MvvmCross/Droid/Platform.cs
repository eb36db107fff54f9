// Stand-in for MvvmCross 4.x Android platform: MvvmCross.Platform.Droid(.Platform/.Views) (globals, current top activity,
// lifecycle events), MvvmCross.Droid.Platform (MvxAndroidSetup, run once by the first activity), MvvmCross.Droid.Views
// (main-thread and view dispatcher, the presenter, the view-model request carried by the intent) and MvvmCross.Core (MvxSetup).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Android.App;
using Android.Content;
using Android.OS;
using MvvmCross.Binding.Binders;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Droid;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform.Droid.Views;
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Platform.Droid
{
	public interface IMvxAndroidGlobals
	{
		Context ApplicationContext { get; }
	}
}

namespace MvvmCross.Platform.Droid.Platform
{
	public interface IMvxAndroidCurrentTopActivity
	{
		Activity Activity { get; }
	}

	// the newest MvvmCross activity (one reporting its lifecycle) on the Android stand-in's stack and not finished; a plain activity is not tracked
	public class MvxAndroidCurrentTopActivity : IMvxAndroidCurrentTopActivity
	{
		public Activity Activity
		{
			get { return Activity.RunningActivities.LastOrDefault(a => a is IMvxEventSourceActivity && !a.IsFinishing); }
		}
	}
}

namespace MvvmCross.Platform.Droid.Views
{
	public class MvxValueEventArgs<T> : EventArgs
	{
		public MvxValueEventArgs(T value)
		{
			Value = value;
		}

		public T Value { get; private set; }
	}

	public interface IMvxEventSourceActivity
	{
		event EventHandler<MvxValueEventArgs<Bundle>> CreateCalled;
		event EventHandler ResumeCalled;
		event EventHandler PauseCalled;
		event EventHandler StopCalled;
		event EventHandler DestroyCalled;
	}
}

namespace MvvmCross.Core
{
	// 4.x MvxSetup: the order in which a platform setup builds the app's services
	public abstract class MvxSetup
	{
		public virtual void Initialize()
		{
			InitializePrimary();
			InitializeSecondary();
		}

		protected abstract void InitializePrimary();
		protected abstract void InitializeSecondary();
	}
}

namespace MvvmCross.Droid.Platform
{
	public abstract class MvxAndroidSetup : MvvmCross.Core.MvxSetup, IMvxAndroidGlobals
	{
		private readonly Context m_applicationContext;

		protected MvxAndroidSetup(Context applicationContext)
		{
			m_applicationContext = applicationContext;
		}

		public Context ApplicationContext
		{
			get { return m_applicationContext; }
		}

		protected override void InitializePrimary()
		{
			Mvx.RegisterSingleton<IMvxAndroidGlobals>(this);
			Mvx.RegisterSingleton<IMvxAndroidCurrentTopActivity>(new MvxAndroidCurrentTopActivity());
		}

		protected override void InitializeSecondary()
		{
			var pluginManager = new MvxPluginManager();
			Mvx.RegisterSingleton<IMvxPluginManager>(pluginManager);
			LoadPlugins(pluginManager);

			IMvxApplication app = CreateApp();
			Mvx.RegisterSingleton<IMvxApplication>(app);
			app.Initialize();

			Mvx.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());
			var container = new MvxAndroidViewsContainer(ApplicationContext);
			Mvx.RegisterSingleton<IMvxViewsContainer>(container);
			Mvx.RegisterSingleton<IMvxAndroidViewModelRequestTranslator>(container);

			IMvxAndroidViewPresenter presenter = CreateViewPresenter();
			Mvx.RegisterSingleton<IMvxAndroidViewPresenter>(presenter);
			var dispatcher = new MvxAndroidViewDispatcher(presenter);
			Mvx.RegisterSingleton<IMvxViewDispatcher>(dispatcher);
			Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(dispatcher);

			container.AddAll(GetViewAssemblies(), GetViewModelAssemblies());

			InitializeLastChance();
		}

		// the messenger is the plugin the app's code resolves; the app adds its own in its override
		public virtual void LoadPlugins(IMvxPluginManager pluginManager)
		{
			// The default body in MvvmCross loads no plugin; this stub always loads the messenger.
			pluginManager.EnsurePluginLoaded<MvvmCross.Plugins.Messenger.PluginLoader>();
		}

		protected abstract IMvxApplication CreateApp();

		protected virtual IMvxAndroidViewPresenter CreateViewPresenter()
		{
			return new MvxAndroidViewPresenter();
		}

		protected virtual IEnumerable<Assembly> GetViewAssemblies()
		{
			return new[] { GetType().Assembly };
		}

		protected virtual IEnumerable<Assembly> GetViewModelAssemblies()
		{
			return new[] { Mvx.Resolve<IMvxApplication>().GetType().Assembly };
		}

		// the assemblies whose view classes layouts may name (the Android stand-in's inflater looks in every loaded assembly)
		protected virtual IEnumerable<Assembly> AndroidViewAssemblies
		{
			get { return new[] { typeof(Android.Views.View).Assembly, typeof(MvxAndroidSetup).Assembly }; }
		}

		protected virtual IEnumerable<Type> ValueConverterHolders
		{
			get { return new List<Type>(); }
		}

		// 4.x MvxAndroidSetup.InitializeLastChance builds the binding: target factories, then value converters
		protected virtual void InitializeLastChance()
		{
			var registry = new MvxTargetBindingFactoryRegistry();
			MvvmCross.Binding.Droid.MvxAndroidBindingBuilder.FillDefaultTargetFactories(registry);
			FillTargetFactories(registry);
			Mvx.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(registry);
			Mvx.RegisterSingleton<IMvxTargetBindingFactory>(registry);

			var converters = new MvxValueConverterRegistry();
			converters.AddOrOverwrite("CommandParameter", new MvvmCross.Binding.ValueConverters.MvxCommandParameterValueConverter());
			converters.Fill(GetViewModelAssemblies().Concat(GetViewAssemblies()).Distinct().SelectMany(MvxAndroidSetupSingleton.SafeTypes));
			converters.Fill(ValueConverterHolders);
			Mvx.RegisterSingleton<IMvxValueConverterRegistry>(converters);
		}

		protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
		{
		}
	}

	// 4.x MvxAndroidSetupSingleton: the app's own class named "Setup" (an MvxAndroidSetup) made with the application context, run once
	public static class MvxAndroidSetupSingleton
	{
		private static readonly object s_lock = new object();
		private static MvxAndroidSetup s_setup;

		public static void EnsureInitialized(Context applicationContext)
		{
			lock (s_lock)
			{
				if (s_setup != null)
					return;
				Type setupType = AppDomain.CurrentDomain.GetAssemblies().SelectMany(SafeTypes)
					.FirstOrDefault(t => t.Name == "Setup" && !t.IsAbstract && typeof(MvxAndroidSetup).IsAssignableFrom(t));
				if (setupType == null)
					throw new MvvmCross.Platform.Exceptions.MvxException("Could not find a Setup class for the application");
				s_setup = (MvxAndroidSetup)Activator.CreateInstance(setupType, applicationContext);
				s_setup.Initialize();
			}
		}

		internal static IEnumerable<Type> SafeTypes(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				return e.Types.Where(t => t != null);
			}
		}
	}
}

namespace MvvmCross.Droid.Views
{
	public interface IMvxAndroidViewPresenter
	{
		void Show(MvxViewModelRequest request);
		void ChangePresentation(MvxPresentationHint hint);
	}

	public interface IMvxAndroidViewModelRequestTranslator
	{
		Intent GetIntentFor(MvxViewModelRequest request);
		MvxViewModelRequest GetRequestFrom(Intent intent);
	}

	public interface IMvxAndroidView : IMvxView
	{
	}

	// 4.x MvxAndroidViewsContainer: the intent for a request names the view's class and carries the request as "MvxLaunchData"
	public class MvxAndroidViewsContainer : MvxViewsContainer, IMvxAndroidViewModelRequestTranslator
	{
		public const string ExtrasKey = "MvxLaunchData";
		private readonly Context m_applicationContext;

		public MvxAndroidViewsContainer(Context applicationContext)
		{
			m_applicationContext = applicationContext;
		}

		private class Launch
		{
			public string ViewModelType { get; set; }
			public Dictionary<string, string> ParameterValues { get; set; }
			public Dictionary<string, string> PresentationValues { get; set; }
			public MvxRequestedByType RequestedByType { get; set; }
			public string RequestedByInfo { get; set; }
		}

		public Intent GetIntentFor(MvxViewModelRequest request)
		{
			var intent = new Intent(m_applicationContext, GetViewType(request.ViewModelType));
			var launch = new Launch
			{
				ViewModelType = request.ViewModelType.AssemblyQualifiedName,
				ParameterValues = request.ParameterValues == null ? null : new Dictionary<string, string>(request.ParameterValues),
				PresentationValues = request.PresentationValues == null ? null : new Dictionary<string, string>(request.PresentationValues),
				RequestedByType = request.RequestedBy == null ? MvxRequestedByType.Unknown : request.RequestedBy.Type,
				RequestedByInfo = request.RequestedBy?.AdditionalInfo
			};
			intent.PutExtra(ExtrasKey, JsonSerializer.Serialize(launch));
			intent.AddFlags(ActivityFlags.NewTask);
			return intent;
		}

		public MvxViewModelRequest GetRequestFrom(Intent intent)
		{
			string text = intent?.GetStringExtra(ExtrasKey);
			if (string.IsNullOrEmpty(text))
				return null;
			Launch launch = JsonSerializer.Deserialize<Launch>(text);
			return new MvxViewModelRequest(Type.GetType(launch.ViewModelType, true),
				launch.ParameterValues == null ? null : new MvxBundle(launch.ParameterValues),
				launch.PresentationValues == null ? null : new MvxBundle(launch.PresentationValues),
				new MvxRequestedBy(launch.RequestedByType, launch.RequestedByInfo));
		}
	}

	// 4.x MvxAndroidMainThreadDispatcher: on the main thread (or with no main loop running) the action runs at once, else it is posted to the main loop
	public class MvxAndroidMainThreadDispatcher : MvxMainThreadDispatcher, IMvxMainThreadDispatcher
	{
		public bool RequestMainThreadAction(Action action)
		{
			if (Looper.IsMainThread || !Looper.IsMainLoopRunning)
				action();
			else
				new Handler(Looper.MainLooper).Post(() => ExceptionMaskedAction(action));
			return true;
		}
	}

	public class MvxAndroidViewDispatcher : MvxAndroidMainThreadDispatcher, IMvxViewDispatcher
	{
		private readonly IMvxAndroidViewPresenter m_presenter;

		public MvxAndroidViewDispatcher(IMvxAndroidViewPresenter presenter)
		{
			m_presenter = presenter;
		}

		public bool ShowViewModel(MvxViewModelRequest request)
		{
			return RequestMainThreadAction(() => m_presenter.Show(request));
		}

		public bool ChangePresentation(MvxPresentationHint hint)
		{
			return RequestMainThreadAction(() => m_presenter.ChangePresentation(hint));
		}
	}

	public class MvxAndroidViewPresenter : IMvxAndroidViewPresenter
	{
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(MvxAndroidViewPresenter));

		protected Activity Activity
		{
			get { return Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity; }
		}

		public virtual void Show(MvxViewModelRequest request)
		{
			Show(Mvx.Resolve<IMvxAndroidViewModelRequestTranslator>().GetIntentFor(request));
		}

		protected virtual void Show(Intent intent)
		{
			Activity activity = Activity;
			if (activity == null)
			{
				log.Warn("Cannot Resolve current top activity");
				return;
			}
			activity.StartActivity(intent);
		}

		public virtual void ChangePresentation(MvxPresentationHint hint)
		{
			if (hint is MvxClosePresentationHint close)
			{
				Close(close.ViewModelToClose);
				return;
			}
			log.WarnFormat("Hint ignored {0}", hint.GetType().Name);
		}

		// only the top activity is closed, and only when it shows that view model
		public virtual void Close(IMvxViewModel viewModel)
		{
			Activity activity = Activity;
			var view = activity as IMvxView;
			if (view == null)
			{
				log.Warn("Ignoring close for viewmodel - rootframe has no current page");
				return;
			}
			if (view.ViewModel != viewModel)
			{
				log.Warn("Ignoring close for viewmodel - rootframe's current page is not the view for the requested viewmodel");
				return;
			}
			activity.Finish();
		}
	}
}
