using Android.Views;
using log4net;
using MvvmCross.Binding.Bindings.Target;
using System.Reflection;

namespace ALRINOR.Zeno.AppCore
{
    /// <summary>
    /// Reports focus changes from the view to the source only: true when focus is gained, false
    /// when it is lost. Source values never reach the view.
    /// </summary>
    public class FocusChangedTargetBinding : MvxPropertyInfoTargetBinding<View>
    {
    private static ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    public FocusChangedTargetBinding(object target, PropertyInfo targetPropertyInfo)
      : base(target, targetPropertyInfo)
    {
    }

    public override void SubscribeToEvents()
    {
      base.SubscribeToEvents();
      // With no view there is nothing to observe, so no handler is attached.
      if(View == null)
      {
        return;
      }

      View.FocusChange += OnFocusChanged;
    }

    /// <summary>
    /// Raises the value changed event for the current source when the focus of the view changes
    /// </summary>
    /// <param name="sender">Not used</param>
    /// <param name="e">Focus change arguments</param>
    private void OnFocusChanged(object sender, View.FocusChangeEventArgs e)
    {
      FireValueChanged(e.HasFocus);
    }

    protected override void Dispose(bool isDisposing)
    {
      base.Dispose(isDisposing);
      // The view's event holds a reference to this binding until the handler is removed.
      if (isDisposing && View != null)
        View.FocusChange -= OnFocusChanged;

    }

    public override MvvmCross.Binding.MvxBindingMode DefaultMode
    {
      get { return MvvmCross.Binding.MvxBindingMode.OneWayToSource; }
    }
  }
}
