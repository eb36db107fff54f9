using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using ALRINOR.Zeno.AppCore;

namespace ALRINOR.Zeno.AppCore
{
  /// <summary>
  /// Vertical layout that wraps an EditTextDecimal, with an error text and an error mark below it.
  /// IsValid controls whether those two are visible.
  /// </summary>
  public class ValidatableEditTextDecimal : LinearLayout
  {
    private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>Weitergeleiteter Eventhandler von <see cref="EditTextDecimal.ValueChanged"/></summary>
    public event EventHandler ValueChanged
    {
      // Handlers are attached straight to the inner edit text, so the sender they receive is the
      // EditTextDecimal, not this layout.
      add { m_editText.ValueChanged += value; }
      remove { m_editText.ValueChanged -= value; }
    }

    /// <summary>The context of the control.</summary>
    private Context m_context;

    // Our value-holding control.
    public EditTextDecimal m_editText;

    // The text view for error messages.
    internal TextView m_validationView;

    // An error mark.
    private ImageView m_errorMark;

    // A flag indicating if the control has a error to show
    private bool m_isValid;

    /// <summary>
    /// Used for Jave Interop (don't call directly)
    /// </summary>
    protected ValidatableEditTextDecimal(IntPtr javaReference, JniHandleOwnership transfer)
      : base(javaReference, transfer)
    {
    }

    /// <summary>
    /// CTOR
    /// </summary>
    /// <param name="context"></param>
    public ValidatableEditTextDecimal(Context context)
      : base(context)
    {
      Initialize(context);
    }

    /// <summary>
    /// CTOR
    /// </summary>
    /// <param name="context"></param>
    /// <param name="attrs"></param>
    public ValidatableEditTextDecimal(Context context, IAttributeSet attrs)
      : base(context, attrs)
    {
      Initialize(context);
    }

    /// <summary>
    /// CTOR
    /// </summary>
    /// <param name="context"></param>
    /// <param name="attrs"></param>
    /// <param name="defStyle"></param>
    public ValidatableEditTextDecimal(Context context, IAttributeSet attrs, int defStyle)
      : base(context, attrs, defStyle)
    {
      Initialize(context);
    }

    /// <summary>
    /// Performs the initialization of the control.
    /// </summary>
    /// <param name="context">The context of the control.</param>
    private void Initialize(Context context)
    {
      // Errors during inflation are logged and swallowed. Every property below assumes the three
      // child views were found.
      try
      {
        Orientation = Android.Widget.Orientation.Vertical;

        // Store the context for the control.
        m_context = context;

        // Inflate the control.
        View rootView = View.Inflate(context, Resource.Layout.validatable_edittext_decimal, this);

        // Find the controls.
        m_editText = rootView.FindViewById<EditTextDecimal>(Resource.Id.textToValidate);
        m_validationView = rootView.FindViewById<TextView>(Resource.Id.validationMessage);
        m_errorMark = rootView.FindViewById<ImageView>(Resource.Id.errorMark);

        // Start with the error text and the error mark hidden.
        IsValid = true;
      }
      catch (Exception ex)
      {
        log.Error(null, ex);
      }
    }

    public string Hint
    {
      get => m_editText.Hint;
      set { if (m_editText.Hint != value) m_editText.Hint = value; }
    }
    

    /// <summary>
    /// Gets or sets if the control has a error to show
    /// </summary>
    public bool IsValid
    {
      get
      {
        return m_isValid;
      }
      set
      {
        m_isValid = value;
        // Marking the control invalid only makes the views visible; the text comes from
        // ValidationMessage. Marking it valid also clears that text, so it must be set again
        // before the next invalid state.
        if (!m_isValid)
        {
          m_validationView.Visibility = ViewStates.Visible;
          m_errorMark.Visibility = ViewStates.Visible;
        }
        else
        {
          m_validationView.Text = "";
          m_validationView.Visibility = ViewStates.Gone;
          m_errorMark.Visibility = ViewStates.Gone;
        }
      }
    }

    /// <summary>
    /// Gets or sets if the decimal control should show trailing zeros.
    /// </summary>
    public bool ShowTrailingZeros
    {
      get
      {
        return m_editText.ShowTrailingZeros;
      }
      set
      {
        m_editText.ShowTrailingZeros = value;
      }
    }

    /// <summary>
    /// Gets or sets the number of decimals for the decimal control.
    /// </summary>
    public int NumberOfDecimals
    {
      get
      {
        return m_editText.NumberOfDecimals;
      }
      set
      {
        m_editText.NumberOfDecimals = value;
      }
    }

    /// <summary>
    /// Gets or sets the message which is shown in validation error.
    /// </summary>
    public string ValidationMessage
    {
      get
      {
        return m_validationView.Text;
      }
      set
      {
        m_validationView.Text = value;
      }
    }

    /// <summary>
    /// Gets or sets the value for the decimal control.
    /// </summary>
    public double? Value
    {
      get
      {
        // The inner value is a plain double, so this never returns null. An empty control comes
        // back as NaN.
        return m_editText.Value;
      }

      set
      {
        // Null is stored as NaN, which the inner control treats as "no value" and shows as empty
        // text.
        m_editText.Value = (value.HasValue ? value.Value : Double.NaN);
      }
    }

    /// <summary>
    /// Gets or sets a flag indicating if the control is enabled..
    /// </summary>
    public bool Enabled
    {
      get { return m_editText.Enabled; }
      set { m_editText.Enabled = value; }
    }

    public InputTypes InputType
    {
      get => m_editText.InputType;
      set => m_editText.InputType = value;
    }

  }
}
