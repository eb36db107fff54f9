// Stand-in for MvvmCross 4.x MvvmCross.Binding (binding modes, target bindings and their factories, source paths,
// binding descriptions, the binding context and the fluent binding sets), MvvmCross.Platform.Converters and the
// CommandParameter converter.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using MvvmCross.Binding.Bindings;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Binders;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.WeakSubscription;

namespace MvvmCross.Binding
{
	public enum MvxBindingMode
	{
		Default,
		TwoWay,
		OneWay,
		OneTime,
		OneWayToSource
	}
}

namespace MvvmCross.Platform.Converters
{
	public interface IMvxValueConverter
	{
		object Convert(object value, Type targetType, object parameter, CultureInfo culture);
		object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
	}

	public abstract class MvxValueConverter : IMvxValueConverter
	{
		public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}

	public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Convert((TFrom)value, targetType, parameter, culture);
		}

		protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return ConvertBack((TTo)value, targetType, parameter, culture);
		}

		protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}

	public abstract class MvxValueConverter<TFrom> : MvxValueConverter<TFrom, object>
	{
	}
}

namespace MvvmCross.Binding.ValueConverters
{
	// "Click CommandParameter(Command, Parameter)": the command run with the binding's parameter
	public class MvxCommandParameterValueConverter : MvxValueConverter<ICommand, ICommand>
	{
		protected override ICommand Convert(ICommand value, Type targetType, object parameter, CultureInfo culture)
		{
			return new MvxWrappingCommand(value, parameter);
		}
	}

	public class MvxWrappingCommand : ICommand
	{
		private readonly ICommand m_wrapped;
		private readonly object m_commandParameterOverride;

		public MvxWrappingCommand(ICommand wrapped, object commandParameterOverride)
		{
			m_wrapped = wrapped;
			m_commandParameterOverride = commandParameterOverride;
		}

		public event EventHandler CanExecuteChanged
		{
			add { if (m_wrapped != null) m_wrapped.CanExecuteChanged += value; }
			remove { if (m_wrapped != null) m_wrapped.CanExecuteChanged -= value; }
		}

		public bool CanExecute(object parameter)
		{
			return m_wrapped != null && m_wrapped.CanExecute(m_commandParameterOverride);
		}

		public void Execute(object parameter)
		{
			m_wrapped?.Execute(m_commandParameterOverride);
		}
	}
}

namespace MvvmCross.Platform.WeakSubscription
{
	// 4.x subscribes weakly; here the subscription lasts until it is disposed, as each binding disposes its own
	public sealed class MvxNotifyPropertyChangedEventSubscription : IDisposable
	{
		private INotifyPropertyChanged m_source;
		private readonly PropertyChangedEventHandler m_handler;

		public MvxNotifyPropertyChangedEventSubscription(INotifyPropertyChanged source, PropertyChangedEventHandler handler)
		{
			m_source = source;
			m_handler = handler;
			m_source.PropertyChanged += m_handler;
		}

		public void Dispose()
		{
			if (m_source != null)
				m_source.PropertyChanged -= m_handler;
			m_source = null;
		}
	}
}

namespace MvvmCross.Binding.Binders
{
	public interface IMvxValueConverterRegistry
	{
		void AddOrOverwrite(string name, IMvxValueConverter converter);
		IMvxValueConverter Find(string name);
	}

	public class MvxValueConverterRegistry : IMvxValueConverterRegistry
	{
		private readonly Dictionary<string, IMvxValueConverter> m_converters = new Dictionary<string, IMvxValueConverter>();

		public void AddOrOverwrite(string name, IMvxValueConverter converter)
		{
			m_converters[name] = converter;
		}

		public IMvxValueConverter Find(string name)
		{
			IMvxValueConverter converter;
			m_converters.TryGetValue(name, out converter);
			return converter;
		}

		// a converter is known by its class name without "ValueConverter" or "Converter"
		public void Fill(IEnumerable<Type> types)
		{
			foreach (Type t in types.Where(t => t != null && !t.IsAbstract && !t.ContainsGenericParameters && typeof(IMvxValueConverter).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null))
			{
				string name = t.Name;
				foreach (string suffix in new[] { "ValueConverter", "Converter" })
				{
					if (name.EndsWith(suffix, StringComparison.Ordinal) && name.Length > suffix.Length)
					{
						name = name.Substring(0, name.Length - suffix.Length);
						break;
					}
				}
				AddOrOverwrite(name, (IMvxValueConverter)Activator.CreateInstance(t));
			}
		}
	}
}

namespace MvvmCross.Binding.Attributes
{
	[AttributeUsage(AttributeTargets.Property)]
	public class MvxSetToNullAfterBindingAttribute : Attribute
	{
	}
}

namespace MvvmCross.Binding.ExtensionMethods
{
	public static class MvxEnumerableExtensions
	{
		public static int Count(this System.Collections.IEnumerable items)
		{
			if (items == null)
				return 0;
			if (items is System.Collections.ICollection collection)
				return collection.Count;
			int count = 0;
			foreach (object o in items)
				count++;
			return count;
		}

		public static object ElementAt(this System.Collections.IEnumerable items, int position)
		{
			if (items is System.Collections.IList list)
				return list[position];
			int i = 0;
			foreach (object o in items)
				if (i++ == position)
					return o;
			throw new ArgumentOutOfRangeException(nameof(position));
		}

		public static int GetPosition(this System.Collections.IEnumerable items, object item)
		{
			if (items is System.Collections.IList list)
				return list.IndexOf(item);
			int i = 0;
			foreach (object o in items)
			{
				if (Equals(o, item))
					return i;
				i++;
			}
			return -1;
		}
	}
}

namespace MvvmCross.Binding.Bindings.Target
{
	public class MvxTargetChangedEventArgs : EventArgs
	{
		public MvxTargetChangedEventArgs(object value)
		{
			Value = value;
		}

		public object Value { get; private set; }
	}

	public interface IMvxTargetBinding : IDisposable
	{
		Type TargetType { get; }
		MvxBindingMode DefaultMode { get; }
		void SetValue(object value);
		void SubscribeToEvents();
		event EventHandler<MvxTargetChangedEventArgs> ValueChanged;
	}

	public abstract class MvxTargetBinding : IMvxTargetBinding
	{
		protected MvxTargetBinding(object target)
		{
			// The target is held by a strong reference here, so Target stays set for as long as
			// the binding lives; MvvmCross 4.x holds it through a weak reference that the
			// collector may clear.
			Target = target;
		}

		protected object Target { get; private set; }

		public abstract Type TargetType { get; }

		public virtual MvxBindingMode DefaultMode
		{
			get { return MvxBindingMode.OneWay; }
		}

		public event EventHandler<MvxTargetChangedEventArgs> ValueChanged;

		public virtual void SubscribeToEvents()
		{
		}

		public abstract void SetValue(object value);

		protected virtual void FireValueChanged(object newValue)
		{
			ValueChanged?.Invoke(this, new MvxTargetChangedEventArgs(newValue));
		}

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool isDisposing)
		{
		}
	}

	// a value is made safe for the target type, then set, unless the target is gone
	public abstract class MvxConvertingTargetBinding : MvxTargetBinding
	{
		protected MvxConvertingTargetBinding(object target) : base(target)
		{
		}

		protected bool IsUpdatingTarget { get; private set; }

		public override void SetValue(object value)
		{
			object target = Target;
			if (target == null)
				return;
			object safe = MvxValueConversion.MakeSafeValue(TargetType, value);
			IsUpdatingTarget = true;
			try
			{
				SetValueImpl(target, safe);
			}
			finally
			{
				IsUpdatingTarget = false;
			}
		}

		protected abstract void SetValueImpl(object target, object value);

		protected override void FireValueChanged(object newValue)
		{
			// a change the binding itself made is not sent back to the source
			if (!IsUpdatingTarget)
				base.FireValueChanged(newValue);
		}
	}

	public class MvxPropertyInfoTargetBinding : MvxConvertingTargetBinding
	{
		private readonly PropertyInfo m_targetPropertyInfo;

		public MvxPropertyInfoTargetBinding(object target, PropertyInfo targetPropertyInfo) : base(target)
		{
			m_targetPropertyInfo = targetPropertyInfo;
		}

		protected PropertyInfo TargetPropertyInfo
		{
			get { return m_targetPropertyInfo; }
		}

		public override Type TargetType
		{
			get { return m_targetPropertyInfo.PropertyType; }
		}

		protected override void SetValueImpl(object target, object value)
		{
			m_targetPropertyInfo.SetValue(target, value);
		}
	}

	public class MvxPropertyInfoTargetBinding<T> : MvxPropertyInfoTargetBinding where T : class
	{
		public MvxPropertyInfoTargetBinding(object target, PropertyInfo targetPropertyInfo) : base(target, targetPropertyInfo)
		{
		}

		protected T View
		{
			get { return Target as T; }
		}
	}

	// 4.x MvxWithEventPropertyInfoTargetBinding: a property with an event "<Property>Changed" reports its changes
	public class MvxWithEventPropertyInfoTargetBinding : MvxPropertyInfoTargetBinding
	{
		private EventInfo m_event;
		private Delegate m_handler;

		public MvxWithEventPropertyInfoTargetBinding(object target, PropertyInfo targetPropertyInfo) : base(target, targetPropertyInfo)
		{
		}

		public override MvxBindingMode DefaultMode
		{
			get { return MvxBindingMode.TwoWay; }
		}

		public override void SubscribeToEvents()
		{
			m_event = Target.GetType().GetEvent(TargetPropertyInfo.Name + "Changed");
			if (m_event == null)
				return;
			MethodInfo invoke = m_event.EventHandlerType.GetMethod("Invoke");
			ParameterExpression[] ps = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
			Expression call = Expression.Call(Expression.Constant(this), typeof(MvxWithEventPropertyInfoTargetBinding).GetMethod(nameof(OnChanged), BindingFlags.NonPublic | BindingFlags.Instance));
			m_handler = Expression.Lambda(m_event.EventHandlerType, call, ps).Compile();
			m_event.AddEventHandler(Target, m_handler);
		}

		private void OnChanged()
		{
			FireValueChanged(TargetPropertyInfo.GetValue(Target));
		}

		protected override void Dispose(bool isDisposing)
		{
			base.Dispose(isDisposing);
			if (isDisposing && m_handler != null)
				m_event.RemoveEventHandler(Target, m_handler);
			m_handler = null;
		}
	}

	// a command bound to an event: the event runs the command when it can execute
	public class MvxEventCommandTargetBinding : MvxTargetBinding
	{
		private readonly EventInfo m_event;
		private readonly Func<object[], object> m_parameter;
		private Delegate m_handler;
		private ICommand m_command;

		public MvxEventCommandTargetBinding(object target, EventInfo targetEvent, Func<object[], object> parameter = null) : base(target)
		{
			m_event = targetEvent;
			m_parameter = parameter;
			MethodInfo invoke = m_event.EventHandlerType.GetMethod("Invoke");
			ParameterExpression[] ps = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
			Expression args = Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object))));
			Expression call = Expression.Call(Expression.Constant(this), typeof(MvxEventCommandTargetBinding).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance), args);
			if (invoke.ReturnType != typeof(void))
				call = Expression.Block(call, Expression.Default(invoke.ReturnType));
			m_handler = Expression.Lambda(m_event.EventHandlerType, call, ps).Compile();
			m_event.AddEventHandler(Target, m_handler);
		}

		public override Type TargetType
		{
			get { return typeof(ICommand); }
		}

		public override void SetValue(object value)
		{
			m_command = value as ICommand;
		}

		private void OnEvent(object[] args)
		{
			ICommand command = m_command;
			if (command == null)
				return;
			object parameter = m_parameter == null ? null : m_parameter(args);
			if (command.CanExecute(parameter))
				command.Execute(parameter);
		}

		protected override void Dispose(bool isDisposing)
		{
			base.Dispose(isDisposing);
			if (isDisposing && m_handler != null)
				m_event.RemoveEventHandler(Target, m_handler);
			m_handler = null;
		}
	}

	public static class MvxValueConversion
	{
		// 4.x MakeSafeValue: null becomes the type's default, strings and numbers are converted, anything else passes
		public static object MakeSafeValue(Type targetType, object value)
		{
			if (targetType == null || targetType == typeof(object))
				return value;
			Type underlying = Nullable.GetUnderlyingType(targetType);
			if (value == null)
				return targetType.IsValueType && underlying == null ? Activator.CreateInstance(targetType) : null;
			if (targetType.IsInstanceOfType(value))
				return value;
			Type target = underlying ?? targetType;
			if (target == typeof(string))
				return System.Convert.ToString(value, CultureInfo.CurrentCulture);
			try
			{
				if (target.IsEnum)
					return value is string s ? Enum.Parse(target, s, true) : Enum.ToObject(target, value);
				if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
					return System.Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
			}
			catch (FormatException)
			{
			}
			catch (InvalidCastException)
			{
			}
			catch (OverflowException)
			{
			}
			return value;
		}
	}
}

namespace MvvmCross.Binding.Bindings.Target.Construction
{
	public interface IMvxTargetBindingFactory
	{
		IMvxTargetBinding CreateBinding(object target, string targetName);
	}

	public interface IMvxPluginTargetBindingFactory : IMvxTargetBindingFactory
	{
		Type TargetType { get; }
		string TargetName { get; }
	}

	public interface IMvxTargetBindingFactoryRegistry : IMvxTargetBindingFactory
	{
		void RegisterFactory(IMvxPluginTargetBindingFactory factory);
	}

	public class MvxCustomBindingFactory<TTarget> : IMvxPluginTargetBindingFactory where TTarget : class
	{
		private readonly Func<TTarget, IMvxTargetBinding> m_targetBindingCreator;

		public MvxCustomBindingFactory(string targetFakePropertyName, Func<TTarget, IMvxTargetBinding> targetBindingCreator)
		{
			TargetName = targetFakePropertyName;
			m_targetBindingCreator = targetBindingCreator;
		}

		public Type TargetType { get { return typeof(TTarget); } }
		public string TargetName { get; private set; }

		public IMvxTargetBinding CreateBinding(object target, string targetName)
		{
			return m_targetBindingCreator((TTarget)target);
		}
	}

	public class MvxSimplePropertyInfoTargetBindingFactory : IMvxPluginTargetBindingFactory
	{
		private readonly Type m_bindingType;

		public MvxSimplePropertyInfoTargetBindingFactory(Type bindingType, Type targetType, string targetName)
		{
			m_bindingType = bindingType;
			TargetType = targetType;
			TargetName = targetName;
		}

		public Type TargetType { get; private set; }
		public string TargetName { get; private set; }

		public IMvxTargetBinding CreateBinding(object target, string targetName)
		{
			PropertyInfo property = target.GetType().GetProperty(targetName, BindingFlags.Public | BindingFlags.Instance);
			return (IMvxTargetBinding)Activator.CreateInstance(m_bindingType, target, property);
		}
	}

	public static class MvxTargetBindingFactoryRegistryExtensions
	{
		public static void RegisterPropertyInfoBindingFactory(this IMvxTargetBindingFactoryRegistry registry, Type bindingType, Type targetType, string targetName)
		{
			registry.RegisterFactory(new MvxSimplePropertyInfoTargetBindingFactory(bindingType, targetType, targetName));
		}

		public static void RegisterCustomBindingFactory<TView>(this IMvxTargetBindingFactoryRegistry registry, string customName, Func<TView, IMvxTargetBinding> creator) where TView : class
		{
			registry.RegisterFactory(new MvxCustomBindingFactory<TView>(customName, creator));
		}
	}

	// the factory for the target's own type or its nearest base type or interface wins; else a public property
	// (two-way when it has a "<Name>Changed" event), else an event that runs a bound command
	public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
	{
		private readonly Dictionary<(Type, string), IMvxPluginTargetBindingFactory> m_factories = new Dictionary<(Type, string), IMvxPluginTargetBindingFactory>();

		public void RegisterFactory(IMvxPluginTargetBindingFactory factory)
		{
			m_factories[(factory.TargetType, factory.TargetName)] = factory;
		}

		public IMvxTargetBinding CreateBinding(object target, string targetName)
		{
			if (target == null)
				return null;
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				IMvxPluginTargetBindingFactory factory;
				if (m_factories.TryGetValue((t, targetName), out factory))
					return factory.CreateBinding(target, targetName);
			}
			foreach (Type i in target.GetType().GetInterfaces())
			{
				IMvxPluginTargetBindingFactory factory;
				if (m_factories.TryGetValue((i, targetName), out factory))
					return factory.CreateBinding(target, targetName);
			}
			PropertyInfo property = FindProperty(target.GetType(), targetName);
			if (property != null && property.CanWrite)
			{
				if (target.GetType().GetEvent(targetName + "Changed") != null)
					return new MvxWithEventPropertyInfoTargetBinding(target, property);
				return new MvxPropertyInfoTargetBinding(target, property);
			}
			EventInfo e = target.GetType().GetEvent(targetName, BindingFlags.Public | BindingFlags.Instance);
			if (e != null)
				return new MvxEventCommandTargetBinding(target, e);
			return null;
		}

		private static PropertyInfo FindProperty(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				PropertyInfo p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (p != null && p.GetIndexParameters().Length == 0)
					return p;
			}
			return null;
		}
	}
}
