// Stand-in for MvvmCross 4.x MvvmCross.Core.Views: the view dispatcher, views and the view-model to view lookup.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Core;

namespace MvvmCross.Core.Views
{
	public interface IMvxViewDispatcher : IMvxMainThreadDispatcher
	{
		bool ShowViewModel(MvxViewModelRequest request);
		bool ChangePresentation(MvxPresentationHint hint);
	}

	public interface IMvxView
	{
		IMvxViewModel ViewModel { get; set; }
	}

	public interface IMvxView<TViewModel> : IMvxView where TViewModel : class, IMvxViewModel
	{
		new TViewModel ViewModel { get; set; }
	}

	public interface IMvxViewsContainer
	{
		Type GetViewType(Type viewModelType);
		void Add(Type viewModelType, Type viewType);
	}

	public class MvxViewsContainer : IMvxViewsContainer
	{
		private readonly Dictionary<Type, Type> m_bindingMap = new Dictionary<Type, Type>();

		public void Add(Type viewModelType, Type viewType)
		{
			lock (m_bindingMap) m_bindingMap[viewModelType] = viewType;
		}

		public Type GetViewType(Type viewModelType)
		{
			lock (m_bindingMap)
			{
				Type viewType;
				if (viewModelType != null && m_bindingMap.TryGetValue(viewModelType, out viewType))
					return viewType;
			}
			throw new KeyNotFoundException("Could not find view for " + viewModelType);
		}

		// the view model a view is paired with, for a view started without a request
		public Type GetViewModelType(Type viewType)
		{
			lock (m_bindingMap)
				foreach (KeyValuePair<Type, Type> pair in m_bindingMap)
					if (pair.Value == viewType)
						return pair.Key;
			return ConcreteViewModelType(viewType);
		}

		// 4.x MvxViewModelViewLookupBuilder: each concrete view is paired with its concrete ViewModel type, else with the
		// view model named after it ("XxxView", "XxxActivity", "XxxFragment" -> "XxxViewModel", or "Xxx" -> "XxxViewModel")
		public void AddAll(IEnumerable<Assembly> viewAssemblies, IEnumerable<Assembly> viewModelAssemblies)
		{
			var viewModelsByName = new Dictionary<string, Type>();
			foreach (Type t in viewModelAssemblies.Distinct().SelectMany(SafeTypes).Where(t => !t.IsAbstract && !t.IsInterface && typeof(IMvxViewModel).IsAssignableFrom(t)))
				if (!viewModelsByName.ContainsKey(t.Name))
					viewModelsByName[t.Name] = t;

			var byName = new Dictionary<Type, Type>();
			foreach (Type view in viewAssemblies.Distinct().SelectMany(SafeTypes).Where(t => !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters && typeof(IMvxView).IsAssignableFrom(t)))
			{
				Type viewModelType = ConcreteViewModelType(view);
				if (viewModelType != null)
				{
					Add(viewModelType, view);
					continue;
				}
				string name = view.Name;
				foreach (string postfix in new[] { "View", "Activity", "Fragment" })
				{
					if (name.EndsWith(postfix, StringComparison.Ordinal) && name.Length > postfix.Length)
					{
						name = name.Substring(0, name.Length - postfix.Length);
						break;
					}
				}
				if (viewModelsByName.TryGetValue(name + "ViewModel", out viewModelType) || viewModelsByName.TryGetValue(view.Name + "ViewModel", out viewModelType))
					if (!byName.ContainsKey(viewModelType))
						byName[viewModelType] = view;
			}
			lock (m_bindingMap)
				foreach (KeyValuePair<Type, Type> pair in byName)
					if (!m_bindingMap.ContainsKey(pair.Key))
						m_bindingMap[pair.Key] = pair.Value;
		}

		private static Type ConcreteViewModelType(Type view)
		{
			foreach (Type i in view.GetInterfaces())
				if (i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IMvxView<>) && IsConcrete(i.GetGenericArguments()[0]))
					return i.GetGenericArguments()[0];
			for (Type t = view; t != null; t = t.BaseType)
			{
				PropertyInfo p = t.GetProperty("ViewModel", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (p != null && IsConcrete(p.PropertyType))
					return p.PropertyType;
			}
			return null;
		}

		private static bool IsConcrete(Type t)
		{
			return !t.IsInterface && !t.IsAbstract && !t.ContainsGenericParameters && typeof(IMvxViewModel).IsAssignableFrom(t) && t != typeof(MvxNullViewModel);
		}

		private static IEnumerable<Type> SafeTypes(Assembly assembly)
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
