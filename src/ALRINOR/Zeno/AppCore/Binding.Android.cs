/*
 * Custom MvvmCross target bindings. Two of them write a bound value's text into a Switch's on or
 * off label. The third lets ValidatableEditTextDecimal take part in binding by forwarding its
 * ValueChanged event back to the source.
 */
using System;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Platform.Droid.Views;

namespace ALRINOR.Zeno.AppCore
{
  public class TextOnResourceBinding : TextResourceBinding
  {
    public TextOnResourceBinding(View view) : base(view) { }

    /// <summary>
    /// The target argument is not used; the view held by the base class is cast to Switch, so the
    /// binding only works on Switch views, and a null value clears the label.
    /// </summary>
    protected override void SetValueImpl(object target, object value)
    {
      ((Switch)m_View).TextOn = value != null ? value.ToString() : null;
    }
  }

  public class TextOffResourceBinding : TextResourceBinding
  {
    public TextOffResourceBinding(View view) : base(view) { }

    protected override void SetValueImpl(object target, object value)
    {
      ((Switch)m_View).TextOff = value != null ? value.ToString() : null;
    }
  }

  public class ValidatableEditTextDecimalValueBinding : MvvmCross.Binding.Bindings.Target.MvxPropertyInfoTargetBinding<ValidatableEditTextDecimal>
  {
    public ValidatableEditTextDecimalValueBinding(object target, System.Reflection.PropertyInfo targetPropertyInfo) :
        base(target, targetPropertyInfo)
    {
      // Subscribed for the life of the binding; Dispose removes the handler again.
      View.ValueChanged += OnValueChanged;
    }

    private void OnValueChanged(object sender, System.EventArgs e)
    {
      // Pushes the view's Value to the source; that getter wraps the inner editor's double, so
      // empty text arrives as NaN rather than null.
      FireValueChanged(View.Value);
    }

    /// <summary>
    /// Two-way by default, so edits in the control reach the view model without declaring a mode in
    /// layouts.
    /// </summary>
    public override MvvmCross.Binding.MvxBindingMode DefaultMode { get { return MvvmCross.Binding.MvxBindingMode.TwoWay; } }

    protected override void Dispose(bool isDisposing) {
      base.Dispose(isDisposing);
      if (isDisposing && View != null) {
        View.ValueChanged -= OnValueChanged;
      }
    }
  }
}
