// Stand-in for MvvmCross 4.x Android views: MvvmCross.Droid.FullFragging.Views (MvxActivity, MvxActivity<T>) and
// MvvmCross.Droid.Views (MvxTabActivity): the first one created runs the setup, each gets its view model from the intent.
using System;
using Android.App;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Platform;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform.Droid.Views;

namespace MvvmCross.Droid.Views
{
	// the lifecycle work each MvvmCross activity shares (4.x MvxActivityAdapter and MvxActivityViewExtensions)
	public static class MvxActivityHelper
	{
		public static void OnCreate(Activity activity, IMvxView view)
		{
			MvxAndroidSetupSingleton.EnsureInitialized(activity.ApplicationContext);
			if (view.ViewModel != null)
				return;
			MvxViewModelRequest request = Mvx.Resolve<IMvxAndroidViewModelRequestTranslator>().GetRequestFrom(activity.Intent)
				?? new MvxViewModelRequest(AssociatedViewModelType(activity.GetType()), null, null, MvxRequestedBy.Unknown);
			// The saved state passed to the loader is always null here, so a view model rebuilt
			// after the process was killed gets no saved bundle; MvvmCross 4.x reads the saved
			// state out of the bundle given to OnCreate and hands it to the loader.
			view.ViewModel = Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null);
		}

		// a view started without a request gets the view model the views container pairs with its class
		public static Type AssociatedViewModelType(Type viewType)
		{
			return (Mvx.Resolve<IMvxViewsContainer>() as MvxViewsContainer)?.GetViewModelType(viewType) ?? typeof(MvxNullViewModel);
		}

		public static void OnDestroy(Activity activity, IMvxBindingContextOwner owner)
		{
			if (activity.IsFinishing)
				owner.BindingContext?.ClearAllBindings();
		}
	}

	public class MvxTabActivity : TabActivity, IMvxEventSourceActivity, IMvxAndroidView, IMvxBindingContextOwner
	{
		protected MvxTabActivity()
		{
			BindingContext = new MvxAndroidBindingContext(this, this);
		}

		/// <summary>
		/// Both activities in this stub raise only these five lifecycle events, while the 4.x
		/// activities also raise events for start, restart, new intent, saved instance state and
		/// activity results.
		/// </summary>
		public event EventHandler<MvxValueEventArgs<Bundle>> CreateCalled;
		public event EventHandler ResumeCalled;
		public event EventHandler PauseCalled;
		public event EventHandler StopCalled;
		public event EventHandler DestroyCalled;

		public IMvxBindingContext BindingContext { get; set; }

		public object DataContext
		{
			get { return BindingContext.DataContext; }
			set { BindingContext.DataContext = value; }
		}

		public IMvxViewModel ViewModel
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

		public override void SetContentView(int layoutResId)
		{
			SetContentView(this.BindingInflate(layoutResId, null));
		}

		protected override void OnCreate(Bundle bundle)
		{
			MvxActivityHelper.OnCreate(this, this);
			base.OnCreate(bundle);
			CreateCalled?.Invoke(this, new MvxValueEventArgs<Bundle>(bundle));
		}

		protected override void OnResume()
		{
			base.OnResume();
			ResumeCalled?.Invoke(this, EventArgs.Empty);
		}

		protected override void OnPause()
		{
			base.OnPause();
			PauseCalled?.Invoke(this, EventArgs.Empty);
		}

		protected override void OnStop()
		{
			base.OnStop();
			StopCalled?.Invoke(this, EventArgs.Empty);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			MvxActivityHelper.OnDestroy(this, this);
			DestroyCalled?.Invoke(this, EventArgs.Empty);
		}
	}
}

namespace MvvmCross.Droid.FullFragging.Views
{
	using MvvmCross.Droid.Views;

	public abstract class MvxActivity : Activity, IMvxEventSourceActivity, IMvxAndroidView, IMvxBindingContextOwner
	{
		protected MvxActivity()
		{
			BindingContext = new MvxAndroidBindingContext(this, this);
		}

		public event EventHandler<MvxValueEventArgs<Bundle>> CreateCalled;
		public event EventHandler ResumeCalled;
		public event EventHandler PauseCalled;
		public event EventHandler StopCalled;
		public event EventHandler DestroyCalled;

		public IMvxBindingContext BindingContext { get; set; }

		public object DataContext
		{
			get { return BindingContext.DataContext; }
			set { BindingContext.DataContext = value; }
		}

		public IMvxViewModel ViewModel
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

		public override void SetContentView(int layoutResId)
		{
			SetContentView(this.BindingInflate(layoutResId, null));
		}

		protected override void OnCreate(Bundle bundle)
		{
			MvxActivityHelper.OnCreate(this, this);
			base.OnCreate(bundle);
			CreateCalled?.Invoke(this, new MvxValueEventArgs<Bundle>(bundle));
		}

		protected override void OnResume()
		{
			base.OnResume();
			ResumeCalled?.Invoke(this, EventArgs.Empty);
		}

		protected override void OnPause()
		{
			base.OnPause();
			PauseCalled?.Invoke(this, EventArgs.Empty);
		}

		protected override void OnStop()
		{
			base.OnStop();
			StopCalled?.Invoke(this, EventArgs.Empty);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			MvxActivityHelper.OnDestroy(this, this);
			DestroyCalled?.Invoke(this, EventArgs.Empty);
		}
	}

	public abstract class MvxActivity<TViewModel> : MvxActivity, IMvxView<TViewModel> where TViewModel : class, IMvxViewModel
	{
		public new TViewModel ViewModel
		{
			get { return base.ViewModel as TViewModel; }
			set { base.ViewModel = value; }
		}
	}
}
