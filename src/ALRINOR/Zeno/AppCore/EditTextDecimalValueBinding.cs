/*
 * Two-way MvvmCross binding for an EditTextDecimal's Value. The control's ValueChanged event
 * updates the source, and the base class writes source values into the property.
 */
using Android.Widget;
using MvvmCross.Binding.Bindings.Target;
using System;
using System.Reflection;

namespace ALRINOR.Zeno.AppCore
{
  public class EditTextDecimalValueBinding : MvxPropertyInfoTargetBinding<EditTextDecimal>
  {
    public EditTextDecimalValueBinding(object target, PropertyInfo targetPropertyInfo)
      : base(target, targetPropertyInfo)
    {
      // Subscribed at construction; Dispose removes the handler.
      View.ValueChanged += OnValueChanged;
    }

    private void OnValueChanged(object sender, EventArgs e)
    {
      FireValueChanged(View.Value);
    }

    protected override void Dispose(bool isDisposing)
    {
      base.Dispose(isDisposing);
      if (isDisposing && View != null)
        View.ValueChanged -= OnValueChanged;
    }

    public override MvvmCross.Binding.MvxBindingMode DefaultMode
    {
      get { return MvvmCross.Binding.MvxBindingMode.TwoWay; }
    }
  }
}
