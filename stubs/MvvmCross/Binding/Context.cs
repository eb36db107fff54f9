// Stand-in for MvvmCross 4.x MvvmCross.Binding.Bindings (source paths, full bindings, binding descriptions) and
// MvvmCross.Binding.BindingContext (the binding context, its owners and the fluent binding sets).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using MvvmCross.Binding.Binders;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Platform;
using MvvmCross.Platform.WeakSubscription;

namespace MvvmCross.Binding.Bindings
{
	public class MvxBindingDescription
	{
		public string TargetName { get; set; }
		public string SourcePath { get; set; }
		public MvxBindingMode Mode { get; set; }
		public IMvxValueConverter Converter { get; set; }
		public object ConverterParameter { get; set; }
		// a converter call's parameter read from the data context, as Tibet reads an unquoted second argument
		public string ConverterParameterPath { get; set; }
		public object FallbackValue { get; set; }

		// the "Swiss" syntax: "Target Path, Mode=TwoWay, Converter=Name, ConverterParameter=x, FallbackValue=y; Target2 Path2"
		public static IEnumerable<MvxBindingDescription> Parse(string text)
		{
			var result = new List<MvxBindingDescription>();
			if (string.IsNullOrWhiteSpace(text))
				return result;
			foreach (string part in text.Split(';').Select(p => p.Trim()).Where(p => p.Length > 0))
			{
				var description = new MvxBindingDescription();
				string rest = part;
				// the "Tibet" converter call: "Target Converter(Path[, 'Parameter' or ParameterPath])[, options]"
				var call = System.Text.RegularExpressions.Regex.Match(part, @"^(\S+)\s+(\w+)\(\s*([^,()]*?)\s*(?:,\s*('?)([^()']*?)'?\s*)?\)\s*(,.*)?$");
				if (call.Success)
				{
					IMvxValueConverterRegistry converters;
					if (Mvx.TryResolve(out converters))
						description.Converter = converters.Find(call.Groups[2].Value);
					if (call.Groups[5].Success && call.Groups[4].Value.Length > 0)
						description.ConverterParameter = call.Groups[5].Value;
					else if (call.Groups[5].Success)
						description.ConverterParameterPath = call.Groups[5].Value;
					rest = call.Groups[1].Value + " " + call.Groups[3].Value + call.Groups[6].Value;
				}
				string[] pieces = rest.Split(',');
				string head = pieces[0].Trim();
				int space = head.IndexOfAny(new[] { ' ', '\t' });
				description.TargetName = space < 0 ? head : head.Substring(0, space);
				description.SourcePath = space < 0 ? "" : head.Substring(space + 1).Trim();
				foreach (string option in pieces.Skip(1))
				{
					int eq = option.IndexOf('=');
					if (eq < 0)
						continue;
					string key = option.Substring(0, eq).Trim();
					string value = option.Substring(eq + 1).Trim().Trim('\'', '"');
					switch (key)
					{
						case "Mode":
							description.Mode = (MvxBindingMode)Enum.Parse(typeof(MvxBindingMode), value, true);
							break;
						case "Converter":
							IMvxValueConverterRegistry registry;
							if (Mvx.TryResolve(out registry))
								description.Converter = registry.Find(value);
							break;
						case "ConverterParameter":
							description.ConverterParameter = value;
							break;
						case "FallbackValue":
							description.FallbackValue = value;
							break;
					}
				}
				result.Add(description);
			}
			return result;
		}
	}

	// a dotted property path on the data context, following each step's PropertyChanged
	public sealed class MvxSourcePath : IDisposable
	{
		private readonly string[] m_steps;
		private readonly List<IDisposable> m_subscriptions = new List<IDisposable>();
		private object m_root;

		public MvxSourcePath(string path)
		{
			// The path is split only at dots. An indexed step such as Items[2] is looked up as a
			// property with that whole name, so it is never found, whereas MvvmCross parses
			// indexers in source paths.
			m_steps = string.IsNullOrEmpty(path) || path == "." ? new string[0] : path.Split('.');
		}

		public event EventHandler Changed;

		public object Root
		{
			get { return m_root; }
			set
			{
				m_root = value;
				Resubscribe();
			}
		}

		private void Resubscribe()
		{
			foreach (IDisposable s in m_subscriptions)
				s.Dispose();
			m_subscriptions.Clear();
			object current = m_root;
			for (int i = 0; i < m_steps.Length && current != null; i++)
			{
				string step = m_steps[i];
				if (current is INotifyPropertyChanged inpc)
				{
					m_subscriptions.Add(new MvxNotifyPropertyChangedEventSubscription(inpc, (s, e) =>
					{
						if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == step)
						{
							Resubscribe();
							Changed?.Invoke(this, EventArgs.Empty);
						}
					}));
				}
				current = Read(current, step, out bool found);
			}
		}

		private static object Read(object source, string name, out bool found)
		{
			PropertyInfo p = source.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
			if (p == null || !p.CanRead || p.GetIndexParameters().Length > 0)
			{
				// a property hidden by "new" stands twice; the most derived one is read
				p = source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(x => x.Name == name && x.CanRead && x.GetIndexParameters().Length == 0);
				if (p == null)
				{
					found = false;
					return null;
				}
			}
			found = true;
			return p.GetValue(source);
		}

		public bool TryGetValue(out object value)
		{
			value = m_root;
			foreach (string step in m_steps)
			{
				if (value == null)
					return false;
				value = Read(value, step, out bool found);
				if (!found)
					return false;
			}
			return true;
		}

		public Type LeafType
		{
			get
			{
				object owner = Owner();
				return owner == null ? null : owner.GetType().GetProperty(m_steps[m_steps.Length - 1], BindingFlags.Public | BindingFlags.Instance)?.PropertyType;
			}
		}

		private object Owner()
		{
			if (m_steps.Length == 0)
				return null;
			object current = m_root;
			for (int i = 0; i < m_steps.Length - 1 && current != null; i++)
				current = Read(current, m_steps[i], out bool found);
			return current;
		}

		public void SetValue(object value)
		{
			object owner = Owner();
			if (owner == null)
				return;
			PropertyInfo p = owner.GetType().GetProperty(m_steps[m_steps.Length - 1], BindingFlags.Public | BindingFlags.Instance);
			if (p == null || !p.CanWrite)
				return;
			// a value the property cannot take (text that is no number for a number) is traced, and the property left as it was
			try
			{
				p.SetValue(owner, MvxValueConversion.MakeSafeValue(p.PropertyType, value));
			}
			catch (Exception e)
			{
				MvxTrace.Trace("SetValue failed with exception - {0}", (e.InnerException ?? e).Message);
			}
		}

		public void Dispose()
		{
			foreach (IDisposable s in m_subscriptions)
				s.Dispose();
			m_subscriptions.Clear();
		}
	}

	public interface IMvxUpdateableBinding : IDisposable
	{
		object DataContext { get; set; }
	}

	// one target binding fed from one source path, in the description's mode
	public class MvxFullBinding : IMvxUpdateableBinding
	{
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(MvxFullBinding));

		private readonly MvxBindingDescription m_description;
		private readonly IMvxTargetBinding m_target;
		private readonly MvxSourcePath m_source;
		private readonly MvxSourcePath m_parameterSource;
		private readonly MvxBindingMode m_mode;
		private object m_dataContext;
		private bool m_updatingSource;

		public MvxFullBinding(object target, MvxBindingDescription description, object dataContext)
		{
			m_description = description;
			IMvxTargetBindingFactory factory;
			m_target = Mvx.TryResolve(out factory) ? factory.CreateBinding(target, description.TargetName) : new MvxTargetBindingFactoryRegistry().CreateBinding(target, description.TargetName);
			if (m_target == null)
			{
				log.WarnFormat("Failed to create target binding for {0} on {1}", description.TargetName, target?.GetType().Name);
				return;
			}
			m_mode = description.Mode == MvxBindingMode.Default ? m_target.DefaultMode : description.Mode;
			if (m_mode == MvxBindingMode.TwoWay || m_mode == MvxBindingMode.OneWayToSource)
			{
				m_target.SubscribeToEvents();
				m_target.ValueChanged += OnTargetChanged;
			}
			m_source = new MvxSourcePath(description.SourcePath);
			if (description.ConverterParameterPath != null)
				m_parameterSource = new MvxSourcePath(description.ConverterParameterPath);
			if (m_mode != MvxBindingMode.OneWayToSource && m_mode != MvxBindingMode.OneTime)
			{
				m_source.Changed += (s, e) => UpdateTarget();
				if (m_parameterSource != null)
					m_parameterSource.Changed += (s, e) => UpdateTarget();
			}
			DataContext = dataContext;
		}

		public object DataContext
		{
			get { return m_dataContext; }
			set
			{
				m_dataContext = value;
				if (m_target == null)
					return;
				m_source.Root = value;
				if (m_parameterSource != null)
					m_parameterSource.Root = value;
				if (m_mode != MvxBindingMode.OneWayToSource)
					UpdateTarget();
			}
		}

		private void UpdateTarget()
		{
			if (m_updatingSource)
				return;
			object value;
			if (!m_source.TryGetValue(out value))
				value = m_description.FallbackValue;
			else if (m_description.Converter != null)
				value = m_description.Converter.Convert(value, m_target.TargetType, ConverterParameter(), CultureInfo.CurrentUICulture);
			try
			{
				m_target.SetValue(value);
			}
			catch (Exception e)
			{
				log.Warn("Problem seen during binding execution for " + m_description.TargetName, e);
			}
		}

		private object ConverterParameter()
		{
			object parameter;
			return m_parameterSource != null && m_parameterSource.TryGetValue(out parameter) ? parameter : m_description.ConverterParameter;
		}

		private void OnTargetChanged(object sender, MvxTargetChangedEventArgs e)
		{
			object value = e.Value;
			if (m_description.Converter != null)
				value = m_description.Converter.ConvertBack(value, m_source.LeafType ?? typeof(object), ConverterParameter(), CultureInfo.CurrentUICulture);
			m_updatingSource = true;
			try
			{
				m_source.SetValue(value);
			}
			finally
			{
				m_updatingSource = false;
			}
		}

		public void Dispose()
		{
			if (m_target == null)
				return;
			m_target.ValueChanged -= OnTargetChanged;
			m_target.Dispose();
			m_source.Dispose();
			m_parameterSource?.Dispose();
		}
	}
}

namespace MvvmCross.Binding.BindingContext
{
	using MvvmCross.Binding.Bindings;

	public interface IMvxBindingContext
	{
		object DataContext { get; set; }
		event EventHandler DataContextChanged;
		void RegisterBinding(object target, IMvxUpdateableBinding binding);
		void ClearAllBindings();
	}

	public interface IMvxBindingContextOwner
	{
		IMvxBindingContext BindingContext { get; set; }
	}

	public class MvxBindingContext : IMvxBindingContext
	{
		private readonly List<KeyValuePair<object, IMvxUpdateableBinding>> m_bindings = new List<KeyValuePair<object, IMvxUpdateableBinding>>();
		private object m_dataContext;

		public MvxBindingContext(object dataContext = null)
		{
			m_dataContext = dataContext;
		}

		public event EventHandler DataContextChanged;

		public object DataContext
		{
			get { return m_dataContext; }
			set
			{
				if (ReferenceEquals(m_dataContext, value))
					return;
				m_dataContext = value;
				foreach (KeyValuePair<object, IMvxUpdateableBinding> b in m_bindings.ToList())
					b.Value.DataContext = value;
				DataContextChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public void RegisterBinding(object target, IMvxUpdateableBinding binding)
		{
			m_bindings.Add(new KeyValuePair<object, IMvxUpdateableBinding>(target, binding));
		}

		public void ClearAllBindings()
		{
			foreach (KeyValuePair<object, IMvxUpdateableBinding> b in m_bindings)
				b.Value.Dispose();
			m_bindings.Clear();
		}
	}

	public class MvxBaseFluentBindingDescription<TTarget> where TTarget : class
	{
		protected readonly IMvxBindingContextOwner m_owner;
		protected readonly TTarget m_target;
		protected readonly MvxBindingDescription m_description = new MvxBindingDescription();

		protected MvxBaseFluentBindingDescription(IMvxBindingContextOwner owner, TTarget target)
		{
			m_owner = owner;
			m_target = target;
		}

		protected static string PathOf(LambdaExpression expression)
		{
			var names = new List<string>();
			Expression body = expression.Body;
			if (body is UnaryExpression unary)
				body = unary.Operand;
			while (body is MemberExpression member)
			{
				names.Insert(0, member.Member.Name);
				body = member.Expression;
			}
			return string.Join(".", names);
		}

		/// <summary>
		/// If For was never called, TargetName is still null when this runs. MvvmCross fills in the
		/// view type's default target name before it applies the binding, and this code does not.
		/// </summary>
		public void Apply()
		{
			var binding = new MvxFullBinding(m_target, m_description, m_owner.BindingContext.DataContext);
			m_owner.BindingContext.RegisterBinding(m_target, binding);
		}
	}

	public class MvxFluentBindingDescription<TTarget> : MvxBaseFluentBindingDescription<TTarget> where TTarget : class
	{
		public MvxFluentBindingDescription(IMvxBindingContextOwner owner, TTarget target) : base(owner, target)
		{
		}

		public MvxFluentBindingDescription<TTarget> For(Expression<Func<TTarget, object>> targetPropertyPath)
		{
			m_description.TargetName = PathOf(targetPropertyPath);
			return this;
		}

		public MvxFluentBindingDescription<TTarget> For(string targetPropertyName)
		{
			m_description.TargetName = targetPropertyName;
			return this;
		}

		public MvxFluentBindingDescription<TTarget> To<TSource>(Expression<Func<TSource, object>> sourcePropertyPath)
		{
			m_description.SourcePath = PathOf(sourcePropertyPath);
			return this;
		}

		public MvxFluentBindingDescription<TTarget> To(string sourcePropertyPath)
		{
			m_description.SourcePath = sourcePropertyPath;
			return this;
		}

		public MvxFluentBindingDescription<TTarget> Mode(MvxBindingMode mode)
		{
			m_description.Mode = mode;
			return this;
		}
	}

	public class MvxFluentBindingDescription<TTarget, TSource> : MvxBaseFluentBindingDescription<TTarget> where TTarget : class
	{
		public MvxFluentBindingDescription(IMvxBindingContextOwner owner, TTarget target) : base(owner, target)
		{
		}

		public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetPropertyPath)
		{
			m_description.TargetName = PathOf(targetPropertyPath);
			return this;
		}

		public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourcePropertyPath)
		{
			m_description.SourcePath = PathOf(sourcePropertyPath);
			return this;
		}

		public MvxFluentBindingDescription<TTarget, TSource> Mode(MvxBindingMode mode)
		{
			m_description.Mode = mode;
			return this;
		}
	}

	public class MvxFluentBindingDescriptionSet<TOwningTarget, TSource> where TOwningTarget : class, IMvxBindingContextOwner
	{
		private readonly TOwningTarget m_owner;
		private readonly List<Action> m_applies = new List<Action>();

		public MvxFluentBindingDescriptionSet(TOwningTarget owner)
		{
			m_owner = owner;
		}

		public MvxFluentBindingDescription<TChildTarget, TSource> Bind<TChildTarget>(TChildTarget childTarget) where TChildTarget : class
		{
			var description = new MvxFluentBindingDescription<TChildTarget, TSource>(m_owner, childTarget);
			m_applies.Add(description.Apply);
			return description;
		}

		public void Apply()
		{
			foreach (Action apply in m_applies)
				apply();
			m_applies.Clear();
		}
	}

	public static class MvxBindingContextOwnerExtensions
	{
		public static MvxFluentBindingDescription<TTarget> CreateBinding<TTarget>(this TTarget self) where TTarget : class, IMvxBindingContextOwner
		{
			return new MvxFluentBindingDescription<TTarget>(self, self);
		}

		public static MvxFluentBindingDescriptionSet<TOwningTarget, TSource> CreateBindingSet<TOwningTarget, TSource>(this TOwningTarget self) where TOwningTarget : class, IMvxBindingContextOwner
		{
			return new MvxFluentBindingDescriptionSet<TOwningTarget, TSource>(self);
		}

		// binds the target as the description text says, in the owner's binding context
		public static void AddBindings(this IMvxBindingContextOwner owner, object target, string bindingText)
		{
			foreach (MvxBindingDescription description in MvxBindingDescription.Parse(bindingText))
				owner.BindingContext.RegisterBinding(target, new MvxFullBinding(target, description, owner.BindingContext.DataContext));
		}
	}
}
