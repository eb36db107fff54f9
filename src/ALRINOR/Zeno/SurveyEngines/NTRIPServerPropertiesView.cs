/*
 * Activity that shows and edits one NTRIP data server's properties. OnCreate loads the layout,
 * binds a progress indicator to the view model's busy state, adds the shared OK/Cancel buttons and
 * pads the scrolling content. The view model's error messages appear as short toasts; that handler
 * is attached in OnCreate and detached in OnDestroy.
 */
using System;
using System.Reflection;
using System.Linq.Expressions;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Log4NetAdapter = log4net.LogManager;
using log4net;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Binding.Droid.BindingContext;

using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.SurveyEngines
{
  [Activity ( Icon = "@drawable/settings" )]
  class NTRIPServerPropertiesView : ZenoActivity
  {
    private static readonly ILog log = Log4NetAdapter.GetLogger ( MethodBase.GetCurrentMethod ().DeclaringType );

    private bool  m_bShowAsDlg = false;
    private BindableProgress  m_bindableProgress = null;

    public NTRIPServerPropertiesView ()
    {
    }

    private void WizardPage_OnError ( string Message )
    {
      Toast.MakeText ( Android.App.Application.Context, Message, ToastLength.Short ).Show();
    }

    protected override void OnCreate ( Bundle bundle )
    {
      try
      {
        // Must come first, because the ViewModel and BindingContext used below are set up here.
        base.OnCreate ( bundle );

        // Must precede the FindViewById calls below, which look up views in this layout.
        SetContentView ( Resource.Layout.rtk_ntrip_server );
        Title = Strings.EditDataServer;

        // Bound to IsBusy and BusyMessage. The bindings take effect only after Apply.
        m_bindableProgress = new BindableProgress(this);

        var set = this.CreateBindingSet<NTRIPServerPropertiesView, NTRIPServerPropertiesViewModel>();

        set.Bind ( m_bindableProgress )
           .For ( p => p.Visible )
           .To ( vm => vm.IsBusy );

        set.Bind ( m_bindableProgress )
           .For ( p => p.Message )
           .To ( vm => vm.BusyMessage );

        set.Apply();

        ( ViewModel as IPageValidationEvents ).OnError += WizardPage_OnError;

        // If the layout lacks this holder, AddView throws, the catch logs it, and the padding step
        // is skipped.
        RelativeLayout buttonsHolder = FindViewById<RelativeLayout>(Resource.Id.rlDialogButtonHolder);

        
        // Inflated through the binding context, so the buttons' bindings attach to this activity's
        // view model.
        Android.Views.View child1 = (BindingContext as MvvmCross.Binding.Droid.BindingContext.MvxAndroidBindingContext)
                                    .BindingInflate(Resource.Layout.ok_cancel_button, null);

        buttonsHolder.AddView(child1);

        ScrollView layout = FindViewById<ScrollView>(Resource.Id.svContainer);
        // 10 dp in pixels, truncated; at a factor of 1.5 this gives 15. Padding goes on the left,
        // right and bottom, none on top.
        int iSpacingPx = (int)( Resources.DisplayMetrics.Density * 10 );
        layout.SetPadding ( iSpacingPx, 0, iSpacingPx, iSpacingPx );
      }
      catch ( Exception exc )
      {
        log.Error ( exc );
      }
    }

    /// <summary>
    /// Up navigation returns to InternetProfilePropertiesView.
    /// </summary>
    override protected Type ParentActivity
    {
      get { return typeof ( InternetProfilePropertiesView ); }
    }
    
    /// <summary>
    /// Unsubscribed in a try, so a missing view model only logs.
    /// </summary>
    protected override void OnDestroy ()
    {
      // Kept outside the try, so an exception from the base class is not caught here.
      base.OnDestroy();
      try
      {
        (ViewModel as IPageValidationEvents).OnError -= WizardPage_OnError;
      }
      catch(Exception exc)
      {
        log.Error(exc);
      }
    }
  }
}
