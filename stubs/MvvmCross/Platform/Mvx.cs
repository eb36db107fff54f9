// Stand-in for MvvmCross 4.x MvvmCross.Platform (Mvx static IoC front) and MvvmCross.Platform.IoC (the simple IoC container).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Platform.Exceptions;
using MvvmCross.Platform.IoC;

namespace MvvmCross.Platform
{
	public static class Mvx
	{
		public static T Resolve<T>() where T : class { return (T)MvxSimpleIoCContainer.Instance.Resolve(typeof(T)); }
		public static object Resolve(Type type) { return MvxSimpleIoCContainer.Instance.Resolve(type); }
		public static bool TryResolve<T>(out T resolved) where T : class
		{
			object o;
			bool ok = MvxSimpleIoCContainer.Instance.TryResolve(typeof(T), out o);
			resolved = (T)o;
			return ok;
		}
		public static bool CanResolve<T>() where T : class { return MvxSimpleIoCContainer.Instance.CanResolve(typeof(T)); }
		public static void RegisterSingleton<T>(T instance) where T : class { MvxSimpleIoCContainer.Instance.RegisterSingleton(typeof(T), instance); }
		public static void RegisterSingleton<T>(Func<T> constructor) where T : class { MvxSimpleIoCContainer.Instance.RegisterSingleton(typeof(T), () => constructor()); }
		public static void RegisterSingleton(Type type, object instance) { MvxSimpleIoCContainer.Instance.RegisterSingleton(type, instance); }
		public static void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom { MvxSimpleIoCContainer.Instance.RegisterType(typeof(TFrom), () => MvxSimpleIoCContainer.Instance.IoCConstruct(typeof(TTo))); }
		public static void RegisterType<T>(Func<T> constructor) where T : class { MvxSimpleIoCContainer.Instance.RegisterType(typeof(T), () => constructor()); }
		public static void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
		{
			MvxSimpleIoCContainer.Instance.RegisterSingleton(typeof(TInterface), () => MvxSimpleIoCContainer.Instance.IoCConstruct(typeof(TType)));
		}
		public static T IocConstruct<T>() where T : class { return (T)MvxSimpleIoCContainer.Instance.IoCConstruct(typeof(T)); }
		public static object IocConstruct(Type type) { return MvxSimpleIoCContainer.Instance.IoCConstruct(type); }
	}
}

namespace MvvmCross.Platform.IoC
{
	public class MvxSimpleIoCContainer
	{
		// singleton: one instance, made lazily by the factory when it is given one; dynamic: a new object each resolve
		private class Entry { public object Instance; public Func<object> Factory; public bool Singleton; }

		/// <summary>
		/// Here the container exists from the first use of the class, while in MvvmCross 4.x it is
		/// made by MvxSimpleIoCContainer.Initialize, normally during setup, and Mvx calls made
		/// before that find no container.
		/// </summary>
		public static MvxSimpleIoCContainer Instance { get; } = new MvxSimpleIoCContainer();

		private readonly Dictionary<Type, Entry> m_entries = new Dictionary<Type, Entry>();
		private readonly object m_lock = new object();

		public void RegisterSingleton(Type type, object instance)
		{
			lock (m_lock) m_entries[type] = new Entry { Instance = instance, Singleton = true };
		}

		public void RegisterSingleton(Type type, Func<object> factory)
		{
			lock (m_lock) m_entries[type] = new Entry { Factory = factory, Singleton = true };
		}

		public void RegisterType(Type type, Func<object> factory)
		{
			lock (m_lock) m_entries[type] = new Entry { Factory = factory };
		}

		public bool CanResolve(Type type)
		{
			lock (m_lock) return m_entries.ContainsKey(type);
		}

		public bool TryResolve(Type type, out object resolved)
		{
			Entry entry;
			lock (m_lock)
			{
				if (!m_entries.TryGetValue(type, out entry))
				{
					resolved = null;
					return false;
				}
				if (entry.Singleton && entry.Instance != null)
				{
					resolved = entry.Instance;
					return true;
				}
			}
			// The factory runs outside the lock, so two threads resolving an unbuilt lazy
			// singleton can each build one; the first stored is kept and the other is dropped,
			// whereas 4.x builds a lazy singleton once, under its lock.
			object made = entry.Factory();
			if (entry.Singleton)
			{
				lock (m_lock)
				{
					if (entry.Instance == null)
						entry.Instance = made;
					made = entry.Instance;
				}
			}
			resolved = made;
			return true;
		}

		public object Resolve(Type type)
		{
			object resolved;
			if (!TryResolve(type, out resolved))
				throw new MvxIoCResolveException("Failed to resolve type {0}", type.FullName);
			return resolved;
		}

		// constructor injection: the public constructor with the most parameters, each resolved from the container
		public object IoCConstruct(Type type)
		{
			ConstructorInfo ctor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public).OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
			if (ctor == null)
				throw new MvxIoCResolveException("Failed to find constructor for type {0}", type.FullName);
			var args = new List<object>();
			foreach (ParameterInfo p in ctor.GetParameters())
			{
				object value;
				if (TryResolve(p.ParameterType, out value))
					args.Add(value);
				else if (p.IsOptional)
					args.Add(p.DefaultValue);
				else
					throw new MvxIoCResolveException("Failed to resolve parameter {0} for constructor of {1}", p.Name, type.FullName);
			}
			try
			{
				return ctor.Invoke(args.ToArray());
			}
			catch (TargetInvocationException e)
			{
				throw new MvxIoCResolveException(e.InnerException, "Failed to construct {0}", type.Name);
			}
		}
	}
}

namespace MvvmCross.Platform.Exceptions
{
	public class MvxException : Exception
	{
		public MvxException(string message, params object[] args) : base(string.Format(message, args)) { }
		public MvxException(Exception inner, string message, params object[] args) : base(string.Format(message, args), inner) { }
	}

	public class MvxIoCResolveException : MvxException
	{
		public MvxIoCResolveException(string message, params object[] args) : base(message, args) { }
		public MvxIoCResolveException(Exception inner, string message, params object[] args) : base(inner, message, args) { }
	}
}
