/*
 * Two-way binding for a NumberPicker. It pushes the picker's current value to the source whenever
 * the picker raises Scroll, while the base class writes source values into the bound property.
 */
using Android.Widget;
using MvvmCross.Binding.Bindings.Target;
using System.Reflection;

namespace ALRINOR.Zeno.AppCore
{
  public class NumberPickerTargetBinding : MvxPropertyInfoTargetBinding<NumberPicker>
  {
    public NumberPickerTargetBinding(object target, PropertyInfo targetPropertyInfo)
      : base(target, targetPropertyInfo)
    {
    }

    public override MvvmCross.Binding.MvxBindingMode DefaultMode
    {
      get { return MvvmCross.Binding.MvxBindingMode.TwoWay; }
    }

    public override void SubscribeToEvents()
    {
      base.SubscribeToEvents();
      View.Scroll += OnScrolled;
    }

    private void OnScrolled(object sender, NumberPicker.ScrollEventArgs e)
    {
      // The value is read from the view carried by the event, which is the picker that scrolled.
      this.FireValueChanged(e.View.Value);
    }

    protected override void Dispose(bool isDisposing)
    {
      base.Dispose(isDisposing);
      if (isDisposing)
      {
        View.Scroll -= OnScrolled;
      }
    }
  }
}
