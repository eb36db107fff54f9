/*
 * Two one-way MvvmCross target bindings that write a bound value's string form into a TextView,
 * one as its Text and the other as its Hint. A null value clears the field.
 */
using System;
using Android.Widget;
using MvvmCross.Binding.Droid.Target;
using Android.Views;

namespace ALRINOR.Zeno.AppCore
{
  public class TextResourceBinding : MvxAndroidTargetBinding
  {
    protected View m_View;

    public TextResourceBinding(View view)
      : base(view)
    {
      m_View = view;
    }

    public override Type TargetType
    {
      get { return typeof(string); }
    }

    /// <summary>
    /// The bound view must be a TextView, otherwise this cast throws.
    /// </summary>
    protected override void SetValueImpl(object target, object value)
    {
      ((TextView)m_View).Text = value != null ? value.ToString() : null;
    }
  }

  public class HintResourceBinding : TextResourceBinding
  {
    public HintResourceBinding(View view)
      : base(view)
    {
    }

    protected override void SetValueImpl(object target, object value)
    {
      ((TextView)m_View).Hint = value != null ? value.ToString() : null;
    }
  }
}
