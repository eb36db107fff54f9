// Stand-in for MvvmCross 4.x MvvmCross.Droid.FullFragging.Fragments (MvxFragment, MvxDialogFragment, MvxDialogFragment<T>)
// and MvvmCross.Droid.FullFragging (the fragment helpers): fragments over Android.App's fragments with a binding context.
using System;
using Android.App;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;

namespace MvvmCross.Droid.FullFragging
{
	public static class MvxFragmentExtensions
	{
		// the binding context inflates with the fragment's activity
		public static void EnsureBindingContextIsSet(Fragment fragment, IMvxBindingContextOwner owner, object dataContext)
		{
			if (owner.BindingContext == null)
				owner.BindingContext = new MvxAndroidBindingContext(fragment.Activity, owner, dataContext);
			else if (owner.BindingContext is MvxAndroidBindingContext android)
				android.Context = fragment.Activity;
		}

		// 4.x MvxFragmentExtensions.OnCreate: a fragment with no view model yet gets the one paired with its class
		public static void OnCreate(Fragment fragment, IMvxView view)
		{
			if (view.ViewModel != null)
				return;
			Type type = MvxActivityHelper.AssociatedViewModelType(fragment.GetType());
			if (type != typeof(MvxNullViewModel))
				view.ViewModel = Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(new MvxViewModelRequest(type, null, null, MvxRequestedBy.Unknown), null);
		}
	}
}

namespace MvvmCross.Droid.FullFragging.Fragments
{
	public class MvxFragment : Fragment, IMvxView, IMvxBindingContextOwner
	{
		private object m_dataContext;

		public IMvxBindingContext BindingContext { get; set; }

		public object DataContext
		{
			get { return m_dataContext; }
			set
			{
				m_dataContext = value;
				if (BindingContext != null)
					BindingContext.DataContext = value;
			}
		}

		public virtual IMvxViewModel ViewModel
		{
			get { return DataContext as IMvxViewModel; }
			set
			{
				DataContext = value;
				OnViewModelSet();
			}
		}

		protected virtual void OnViewModelSet()
		{
		}

		public void EnsureBindingContextSet(Bundle savedInstanceState)
		{
			MvxFragmentExtensions.EnsureBindingContextIsSet(this, this, DataContext);
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			MvxFragmentExtensions.OnCreate(this, this);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			EnsureBindingContextSet(savedInstanceState);
			return base.OnCreateView(inflater, container, savedInstanceState);
		}

		public override void OnDestroyView()
		{
			base.OnDestroyView();
			BindingContext?.ClearAllBindings();
		}
	}

	public class MvxDialogFragment : DialogFragment, IMvxView, IMvxBindingContextOwner
	{
		private object m_dataContext;

		public IMvxBindingContext BindingContext { get; set; }

		public object DataContext
		{
			get { return m_dataContext; }
			set
			{
				m_dataContext = value;
				if (BindingContext != null)
					BindingContext.DataContext = value;
			}
		}

		public virtual IMvxViewModel ViewModel
		{
			get { return DataContext as IMvxViewModel; }
			set
			{
				DataContext = value;
				OnViewModelSet();
			}
		}

		protected virtual void OnViewModelSet()
		{
		}

		public void EnsureBindingContextSet(Bundle savedInstanceState)
		{
			MvxFragmentExtensions.EnsureBindingContextIsSet(this, this, DataContext);
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			MvxFragmentExtensions.OnCreate(this, this);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			EnsureBindingContextSet(savedInstanceState);
			return base.OnCreateView(inflater, container, savedInstanceState);
		}

		public override void OnDestroyView()
		{
			base.OnDestroyView();
			BindingContext?.ClearAllBindings();
		}
	}

	public class MvxDialogFragment<TViewModel> : MvxDialogFragment, IMvxView<TViewModel> where TViewModel : class, IMvxViewModel
	{
		public new TViewModel ViewModel
		{
			get { return base.ViewModel as TViewModel; }
			set { base.ViewModel = value; }
		}
	}
}
