// Stand-in for MvvmCross 4.x MvvmCross.Core.ViewModels: view models, bundles, requests, commands and the view-model loader.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;

namespace MvvmCross.Core.ViewModels
{
	public interface IMvxBundle
	{
		IDictionary<string, string> Data { get; }
	}

	public class MvxBundle : IMvxBundle
	{
		public MvxBundle() : this(null) { }

		public MvxBundle(IDictionary<string, string> data)
		{
			Data = data ?? new Dictionary<string, string>();
		}

		public IDictionary<string, string> Data { get; private set; }
	}

	public interface IMvxApplication
	{
		void Initialize();
	}

	public abstract class MvxApplication : IMvxApplication
	{
		public virtual void Initialize() { }
	}

	public enum MvxRequestedByType
	{
		Unknown,
		Bookmark,
		AutomatedService,
		UserAction,
		Other
	}

	public class MvxRequestedBy
	{
		public static readonly MvxRequestedBy Unknown = new MvxRequestedBy(MvxRequestedByType.Unknown);

		public MvxRequestedBy(MvxRequestedByType type, string additionalInfo = null)
		{
			Type = type;
			AdditionalInfo = additionalInfo;
		}

		public MvxRequestedByType Type { get; set; }
		public string AdditionalInfo { get; set; }
	}

	public class MvxViewModelRequest
	{
		public MvxViewModelRequest(Type viewModelType, IMvxBundle parameterBundle, IMvxBundle presentationBundle, MvxRequestedBy requestedBy)
		{
			ViewModelType = viewModelType;
			ParameterValues = parameterBundle?.Data;
			PresentationValues = presentationBundle?.Data;
			RequestedBy = requestedBy;
		}

		public Type ViewModelType { get; set; }
		public IDictionary<string, string> ParameterValues { get; set; }
		public IDictionary<string, string> PresentationValues { get; set; }
		public MvxRequestedBy RequestedBy { get; set; }
	}

	public abstract class MvxPresentationHint
	{
	}

	public class MvxClosePresentationHint : MvxPresentationHint
	{
		public MvxClosePresentationHint(IMvxViewModel viewModelToClose)
		{
			ViewModelToClose = viewModelToClose;
		}

		public IMvxViewModel ViewModelToClose { get; private set; }
	}

	public interface IMvxViewModel
	{
		void Init(IMvxBundle parameters);
		void Start();
		MvxRequestedBy RequestedBy { get; set; }
	}

	public interface IMvxViewModelLoader
	{
		IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState);
	}

	public abstract class MvxMainThreadDispatchingObject
	{
		// the dispatcher comes with the setup; before it the action runs at once
		protected void InvokeOnMainThread(Action action)
		{
			// When no dispatcher is registered, this stub runs the action at once on the calling
			// thread, while MvvmCross 4.x then drops the action and does not run it.
			IMvxMainThreadDispatcher dispatcher = MvxSingleton<IMvxMainThreadDispatcher>.Instance;
			if (dispatcher != null)
				dispatcher.RequestMainThreadAction(action);
			else
				action();
		}
	}

	public abstract class MvxNotifyPropertyChanged : MvxMainThreadDispatchingObject, INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		public void RaisePropertyChanged<T>(Expression<Func<T>> property)
		{
			RaisePropertyChanged(GetPropertyName(property));
		}

		public void RaisePropertyChanged(string whichProperty)
		{
			RaisePropertyChanged(new PropertyChangedEventArgs(whichProperty));
		}

		public void RaiseAllPropertiesChanged()
		{
			RaisePropertyChanged(new PropertyChangedEventArgs(string.Empty));
		}

		/// <summary>
		/// MvvmCross lets an object turn this off with ShouldAlwaysRaiseInpcOnUserInterfaceThread
		/// and raise on the calling thread, and it first offers the change to an interception hook;
		/// this stub has neither, so every change goes through InvokeOnMainThread.
		/// </summary>
		public virtual void RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
		{
			// 4.x raises property changes on the main thread
			InvokeOnMainThread(() => PropertyChanged?.Invoke(this, changedArgs));
		}

		private static string GetPropertyName<T>(Expression<Func<T>> property)
		{
			Expression body = property.Body;
			if (body is UnaryExpression unary)
				body = unary.Operand;
			if (body is MemberExpression member)
				return member.Member.Name;
			throw new ArgumentException("Property expression must be of the form '() => SomeProperty'", nameof(property));
		}
	}

	public abstract class MvxNavigatingObject : MvxNotifyPropertyChanged
	{
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(MvxNavigatingObject));

		// 4.x: the view dispatcher is the main-thread dispatcher singleton
		protected IMvxViewDispatcher ViewDispatcher
		{
			get { return MvxSingleton<IMvxMainThreadDispatcher>.Instance as IMvxViewDispatcher; }
		}

		protected bool ChangePresentation(MvxPresentationHint hint)
		{
			IMvxViewDispatcher dispatcher = ViewDispatcher;
			if (dispatcher == null)
				return false;
			return dispatcher.ChangePresentation(hint);
		}

		protected bool ShowViewModel<TViewModel>(object parameterValuesObject = null, IMvxBundle presentationBundle = null, MvxRequestedBy requestedBy = null) where TViewModel : IMvxViewModel
		{
			return ShowViewModel(typeof(TViewModel), new MvxBundle(MvxBundleExtensions.ToSimplePropertyDictionary(parameterValuesObject)), presentationBundle, requestedBy);
		}

		protected bool ShowViewModel<TViewModel>(IDictionary<string, string> parameterValues, IMvxBundle presentationBundle = null, MvxRequestedBy requestedBy = null) where TViewModel : IMvxViewModel
		{
			return ShowViewModel(typeof(TViewModel), new MvxBundle(parameterValues), presentationBundle, requestedBy);
		}

		protected bool ShowViewModel<TViewModel>(IMvxBundle parameterBundle, IMvxBundle presentationBundle = null, MvxRequestedBy requestedBy = null) where TViewModel : IMvxViewModel
		{
			return ShowViewModel(typeof(TViewModel), parameterBundle, presentationBundle, requestedBy);
		}

		protected bool ShowViewModel(Type viewModelType, object parameterValuesObject = null, IMvxBundle presentationBundle = null, MvxRequestedBy requestedBy = null)
		{
			return ShowViewModel(viewModelType, new MvxBundle(MvxBundleExtensions.ToSimplePropertyDictionary(parameterValuesObject)), presentationBundle, requestedBy);
		}

		protected bool ShowViewModel(Type viewModelType, IDictionary<string, string> parameterValues, IMvxBundle presentationBundle = null, MvxRequestedBy requestedBy = null)
		{
			return ShowViewModel(viewModelType, new MvxBundle(parameterValues), presentationBundle, requestedBy);
		}

		protected bool ShowViewModel(Type viewModelType, IMvxBundle parameterBundle, IMvxBundle presentationBundle = null, MvxRequestedBy requestedBy = null)
		{
			IMvxViewDispatcher dispatcher = ViewDispatcher;
			if (dispatcher == null)
				return false;
			log.DebugFormat("Showing ViewModel {0}", viewModelType.Name);
			return dispatcher.ShowViewModel(new MvxViewModelRequest(viewModelType, parameterBundle, presentationBundle, requestedBy ?? MvxRequestedBy.Unknown));
		}
	}

	public abstract class MvxViewModel : MvxNavigatingObject, IMvxViewModel
	{
		protected MvxViewModel()
		{
			RequestedBy = MvxRequestedBy.Unknown;
		}

		public MvxRequestedBy RequestedBy { get; set; }

		public void Init(IMvxBundle parameters)
		{
			InitFromBundle(parameters);
		}

		public virtual void Start()
		{
		}

		protected virtual void InitFromBundle(IMvxBundle parameters)
		{
		}

		protected bool Close(IMvxViewModel viewModel)
		{
			return ChangePresentation(new MvxClosePresentationHint(viewModel));
		}
	}

	public class MvxNullViewModel : MvxViewModel
	{
	}

	public static class MvxBundleExtensions
	{
		public static IDictionary<string, string> ToSimplePropertyDictionary(object input)
		{
			if (input == null)
				return new Dictionary<string, string>();
			if (input is IDictionary<string, string> dict)
				return dict;
			var result = new Dictionary<string, string>();
			foreach (PropertyInfo p in input.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
			{
				object value = p.GetValue(input);
				if (value != null)
					result[p.Name] = Convert.ToString(value, CultureInfo.InvariantCulture);
			}
			return result;
		}

		// reads a bundle value into a parameter of a simple type (string, enum, numbers, bool, Guid, DateTime, their nullables)
		internal static bool TryConvert(string text, Type type, out object value)
		{
			Type target = Nullable.GetUnderlyingType(type) ?? type;
			value = null;
			try
			{
				if (target == typeof(string))
					value = text;
				else if (target.IsEnum)
					value = Enum.Parse(target, text, true);
				else if (target == typeof(Guid))
					value = Guid.Parse(text);
				else if (typeof(IConvertible).IsAssignableFrom(target))
					value = Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
				else
					return false;
				return true;
			}
			catch (FormatException)
			{
				return false;
			}
			catch (ArgumentException)
			{
				return false;
			}
			catch (OverflowException)
			{
				return false;
			}
		}

		internal static bool IsSimple(Type type)
		{
			Type target = Nullable.GetUnderlyingType(type) ?? type;
			return target == typeof(string) || target.IsEnum || target == typeof(Guid) || (target.IsPrimitive || target == typeof(decimal) || target == typeof(DateTime));
		}

		// 4.x CallBundleMethods: every public instance method of that name gets the bundle, its values by parameter name, or an object read from it
		public static void CallBundleMethods(this IMvxViewModel viewModel, string methodName, IMvxBundle bundle)
		{
			foreach (MethodInfo method in viewModel.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy).Where(m => m.Name == methodName && !m.IsAbstract && !m.IsGenericMethodDefinition).ToList())
			{
				ParameterInfo[] parameters = method.GetParameters();
				if (parameters.Length == 1 && parameters[0].ParameterType == typeof(IMvxBundle))
				{
					method.Invoke(viewModel, new object[] { bundle });
					continue;
				}
				if (parameters.Length == 1 && !IsSimple(parameters[0].ParameterType))
				{
					method.Invoke(viewModel, new object[] { Read(bundle, parameters[0].ParameterType) });
					continue;
				}
				method.Invoke(viewModel, parameters.Select(p => ArgumentFor(bundle, p.Name, p.ParameterType, p)).ToArray());
			}
		}

		private static object ArgumentFor(IMvxBundle bundle, string name, Type type, ParameterInfo parameter)
		{
			string text;
			object value;
			if (bundle != null && bundle.Data.TryGetValue(name, out text) && text != null && TryConvert(text, type, out value))
				return value;
			if (parameter != null && parameter.HasDefaultValue)
				return parameter.DefaultValue;
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		}

		private static object Read(IMvxBundle bundle, Type type)
		{
			object result = Activator.CreateInstance(type);
			foreach (PropertyInfo p in type.GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.CanWrite && IsSimple(p.PropertyType)))
			{
				string text;
				object value;
				if (bundle != null && bundle.Data.TryGetValue(p.Name, out text) && text != null && TryConvert(text, p.PropertyType, out value))
					p.SetValue(result, value);
			}
			return result;
		}
	}

	// 4.x MvxDefaultViewModelLocator + MvxViewModelLoader: construct through the IoC, Init from the request's bundle, then Start
	public class MvxViewModelLoader : IMvxViewModelLoader
	{
		/// <summary>
		/// The savedState argument is ignored here. MvvmCross calls the view model's ReloadState
		/// methods with a non-null saved state between Init and Start, so restored state never
		/// reaches a view model loaded by this stub.
		/// </summary>
		public IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState)
		{
			Type type = request.ViewModelType;
			if (type == null || type == typeof(MvxNullViewModel) || type.IsAbstract || type.IsInterface)
				return new MvxNullViewModel();
			var viewModel = (IMvxViewModel)Mvx.IocConstruct(type);
			viewModel.CallBundleMethods("Init", new MvxBundle(request.ParameterValues == null ? null : new Dictionary<string, string>(request.ParameterValues)));
			viewModel.RequestedBy = request.RequestedBy;
			viewModel.Start();
			return viewModel;
		}
	}

	public interface IMvxCommand : ICommand
	{
		void RaiseCanExecuteChanged();
		void Execute();
		bool CanExecute();
	}

	public class MvxCommand : IMvxCommand
	{
		private readonly Action m_execute;
		private readonly Func<bool> m_canExecute;

		public MvxCommand(Action execute, Func<bool> canExecute = null)
		{
			m_execute = execute;
			m_canExecute = canExecute;
		}

		public event EventHandler CanExecuteChanged;

		public bool CanExecute(object parameter) { return m_canExecute == null || m_canExecute(); }
		public bool CanExecute() { return CanExecute(null); }

		public void Execute(object parameter)
		{
			if (CanExecute(parameter))
				m_execute();
		}

		public void Execute() { Execute(null); }

		/// <summary>
		/// Handlers run at once on the calling thread and are held by a plain event. MvvmCross 4.x
		/// commands raise this through the main-thread dispatcher and by default keep their
		/// subscribers as weak references, so a forgotten subscriber does not keep a view alive
		/// there.
		/// </summary>
		public void RaiseCanExecuteChanged() { CanExecuteChanged?.Invoke(this, EventArgs.Empty); }
	}

	public class MvxCommand<T> : IMvxCommand
	{
		private readonly Action<T> m_execute;
		private readonly Func<T, bool> m_canExecute;

		public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
		{
			m_execute = execute;
			m_canExecute = canExecute;
		}

		public event EventHandler CanExecuteChanged;

		public bool CanExecute(object parameter) { return m_canExecute == null || m_canExecute(Typed(parameter)); }
		public bool CanExecute() { return CanExecute(null); }

		public void Execute(object parameter)
		{
			if (CanExecute(parameter))
				m_execute(Typed(parameter));
		}

		public void Execute() { Execute(null); }

		/// <summary>
		/// The event is raised on the calling thread with strong subscriptions, just as in the
		/// non-generic command above.
		/// </summary>
		public void RaiseCanExecuteChanged() { CanExecuteChanged?.Invoke(this, EventArgs.Empty); }

		private static T Typed(object parameter)
		{
			if (parameter == null)
				return default(T);
			if (parameter is T t)
				return t;
			return (T)Convert.ChangeType(parameter, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), CultureInfo.InvariantCulture);
		}
	}
}
