/*
 * An MvvmCross target binding for ValidatableEditText that defaults to two-way and sends each text
 * change of the inner field to the source through FireValueChanged. The handler is attached on
 * construction and detached on disposal, in both cases only when the view is not null.
 */
using System.Reflection;
using Android.Text;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.Framework
{
    public class ValidateableEditTextTargetBinding : MvvmCross.Binding.Bindings.Target.MvxPropertyInfoTargetBinding<ValidatableEditText>
    {
        public ValidateableEditTextTargetBinding(object target, PropertyInfo targetPropertyInfo)
            : base(target, targetPropertyInfo)
        {
            SubscribeToEvents();
        }

        public override MvxBindingMode DefaultMode
        {
            get { return MvxBindingMode.TwoWay; }
        }

        public void SubscribeToEvents()
        {
            if (View == null)
                return;

            View.m_editText.TextChanged += OnTextChanged;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            FireValueChanged(e.Text);
        }

        protected override void Dispose(bool isDisposing)
        {
            base.Dispose(isDisposing);
            // Unsubscribes only on explicit disposal, matching the subscription made in the
            // constructor.
            if (isDisposing && View != null)
            {
                View.m_editText.TextChanged -= OnTextChanged;
            }
        }
    }
}
