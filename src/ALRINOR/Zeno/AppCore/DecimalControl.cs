/*
 * Provides a numeric text field that keeps a double alongside its text, plus an input filter that
 * rejects edits breaking a digit layout. Setting Value formats the double into text, and every
 * text change is parsed back into the double using the culture captured at setup. ValueChanged is
 * raised only when the double actually changes. The decimals, pre-decimals and flag settings each
 * feed UpdateInputListener, which rebuilds the allowed keys, copies the limits into DecimalFilter
 * and recomputes the length cap. DecimalFilter checks each proposed edit and drops it when the
 * result would have too many digits, separators or minus signs.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Widget;
using log4net;

namespace ALRINOR.Zeno.AppCore
{
  public class EditTextDecimal : EditText
  {
    /// <summary>
    /// Read only by FormatValue, so changing it does not reformat text already shown.
    /// </summary>
    public bool ShowTrailingZeros { get; set; } = true;

    public EditTextDecimal(Context context) : base(context)
    {
      Intialize(null);
    }

    public EditTextDecimal(Context context, IAttributeSet attrs) : base(context, attrs)
    {
      Intialize(attrs);
    }

    public EditTextDecimal(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
    {
      Intialize(attrs);
    }

    public EditTextDecimal(IntPtr a, JniHandleOwnership b) : base(a, b)
    {
      Intialize(null);
    }

    /// <summary>
    /// NaN means no value; it is the initial value and the result of blank text.
    /// </summary>
    private double m_dValue;
    private int m_numberOfDecimals;
    /// <summary>
    /// Created in Intialize before any setter runs, because every setter path ends in
    /// UpdateInputListener, which writes into it.
    /// </summary>
    private DecimalFilter m_decimalFilter;
    private InputTypes m_inputType;
    private int m_numberOfPreDecimals;
    private int m_maxLength;

    /// <summary>
    /// Gets or sets a value to set the maximum length.
    /// </summary>
    public int MaxLength
    {
      get
      {
        return m_maxLength;
      }
      set
      {
        m_maxLength = value;
        // AddInputFilter replaces an existing length filter, so only the latest cap applies.
        AddInputFilter(new InputFilterLengthFilter(value));
      }
    }

    /// <summary>
    /// Gets or sets the number of decimals which are allowed in the control.
    /// </summary>
    public int NumberOfDecimals
    {
      get
      {
        return m_numberOfDecimals;
      }
      set
      {
        m_numberOfDecimals = value;
        // Zero decimals clears the decimal flag, so UpdateInputListener offers no separator key;
        // any other count sets it.
        if (m_numberOfDecimals == 0)
        {
          InputType &= ~InputTypes.NumberFlagDecimal;
        }
        else
        {
          InputType |= InputTypes.NumberFlagDecimal;
        }

        UpdateInputListener();
      }
    }

    /// <summary>
    /// Gets or sets the double to be edited/shown in this control.
    /// </summary>
    public double Value
    {
      get
      {
        return m_dValue;
      }
      set
      {

        // Equal values do nothing; because NaN never equals itself, assigning NaN always rewrites
        // the text and raises ValueChanged.
        if (value != m_dValue)
        {
          m_dValue = value;
          // Setting Text runs OnTextChanged, which parses the rounded text back through
          // InternalValue; for example, 1.23456789 with 5 decimals shows as 1.23457, and that
          // rounded number becomes the stored value.
          Text = FormatValue(value);
          ValueChanged?.Invoke(this, EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Used by text parsing; unlike Value it never writes Text, so parsing does not re-enter
    /// OnTextChanged.
    /// </summary>
    private double InternalValue
    {
      get
      {
        return m_dValue;
      }
      set
      {
        if (value != m_dValue)
        {
          m_dValue = value;
          ValueChanged?.Invoke(this, EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Keeps its own copy of the flags and rebuilds the key listener from them; only
    /// NumberFlagDecimal and NumberFlagSigned affect the digit logic.
    /// </summary>
    public InputTypes InputType { 
      get => m_inputType; 
      set 
      {
        m_inputType = value;
        UpdateInputListener();
      }
    }

    /// <summary>
    /// Gets or sets the number of digits allowed before the decimal separator.
    /// </summary>
    public int NumberOfPreDecimals
    {
      get
      {
        return m_numberOfPreDecimals;
      }
      set
      {
        m_numberOfPreDecimals = value;
        UpdateInputListener();
      }
    }

    /// <summary>
    /// Event indicating that the value has changed.
    /// </summary>
    public event EventHandler ValueChanged;

    protected override void OnTextChanged(Java.Lang.ICharSequence text, int start, int lengthBefore, int lengthAfter)
    {
      base.OnTextChanged(text, start, lengthBefore, lengthAfter);
      try
      {
        // Blank text becomes NaN; unparsable text such as a lone minus sign throws inside Parse
        // and leaves the previous value unchanged.
        var localValue = String.IsNullOrWhiteSpace(this.Text) ? Double.NaN : Double.Parse(this.Text, m_cultureInfo);
        this.InternalValue = localValue;
      }
      catch (Exception ex)
      {
      }
    }

    private CultureInfo m_cultureInfo;
    /// <summary>
    /// Swaps out any filter of the same runtime type and keeps the rest, so repeated MaxLength sets
    /// leave one length filter while the DecimalFilter stays.
    /// </summary>
    private void AddInputFilter(IInputFilter filter)
    {
      var filters = GetFilters();
      var toAdd = new IInputFilter[] { filter };
      if (filters == null)
      {
        filters = toAdd;
      }
      else
      {
        filters = filters.Where(item => item.GetType() != filter.GetType()).Concat(toAdd).ToArray();
      }

      SetFilters(filters);
    }

    private string FormatValue(double toFormat)
    {
      // NaN shows as empty text, matching how OnTextChanged maps blank text to NaN.
      if (double.IsNaN(toFormat)) return "";
      // Fixed-point with exactly NumberOfDecimals digits; for example, 2.5 with 3 decimals gives
      // 2.500.
      var returnValue = toFormat.ToString("F" + NumberOfDecimals, m_cultureInfo);
      // With trailing zeros hidden and a period separator, 2.500 trims to 2.5, and 2.000 trims to
      // "2." and then drops the separator to give 2; text without a separator, such as 10, is left
      // untouched.
      if (!ShowTrailingZeros && returnValue.Contains(m_cultureInfo.NumberFormat.NumberDecimalSeparator))
      {
        returnValue = returnValue.TrimEnd('0');
        if (returnValue.EndsWith(m_cultureInfo.NumberFormat.NumberDecimalSeparator))
        {
          returnValue = returnValue.Substring(0, returnValue.Length - 1);
        }
      }

      return returnValue;
    }

    private void UpdateInputListener()
    {
      // The separator key is offered only when the decimal flag is set and decimals exceed zero;
      // the minus key only when signed.
      var keyListenetString = InputType.HasFlag(InputTypes.NumberFlagDecimal) && NumberOfDecimals > 0
          ? m_cultureInfo.NumberFormat.NumberDecimalSeparator
          : "";
      keyListenetString += InputType.HasFlag(InputTypes.NumberFlagSigned) ? "-" : "";
      this.KeyListener = DigitsKeyListener.GetInstance("0123456789" + keyListenetString);

      m_decimalFilter.NumberOfDecimals = NumberOfDecimals;
      m_decimalFilter.NumberOfPreDecimals = NumberOfPreDecimals;
      // One character is allowed per extra key plus the digit limits; for example, signed with 5
      // decimals and 99 leading digits gives 2 + 99 + 5 = 106.
      MaxLength = keyListenetString.Length + NumberOfPreDecimals + NumberOfDecimals;
    }

    private void Intialize(IAttributeSet attrs)
    {
      try
      {
        m_dValue = Double.NaN;
        m_cultureInfo = CultureInfo.CurrentCulture;
        // Takes only the first character of the culture's separator; it is built while
        // NumberOfDecimals is still 0, and the setters below then update it.
        m_decimalFilter = new DecimalFilter(m_cultureInfo.NumberFormat.NumberDecimalSeparator[0], NumberOfDecimals);
        // Defaults of 5 decimals and 99 leading digits, replaced by layout attributes when
        // present.
        NumberOfDecimals = 5;
        NumberOfPreDecimals = 99;
        InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
        AddInputFilter(m_decimalFilter);

        // Attributes come from the app's custom namespace; missing ones fall back to the same
        // defaults, and signed defaults to true.
        if (attrs != null)
        {
          NumberOfDecimals = attrs.GetAttributeIntValue("http://schemas.android.com/apk/res-auto", "numberOfDecimals", 5);
          NumberOfPreDecimals = attrs.GetAttributeIntValue("http://schemas.android.com/apk/res-auto", "numberOfPreDecimals", 99);
          if (attrs.GetAttributeBooleanValue("http://schemas.android.com/apk/res-auto", "signed", true))
          {
            InputType |= InputTypes.NumberFlagSigned;
          }
          else
          {
            InputType &= ~InputTypes.NumberFlagSigned;
          }

          double localvalue;
          // Parsed with the invariant culture, so layouts write the value with a period whatever
          // the device language; a missing or invalid value leaves the field empty.
          if (double.TryParse(attrs.GetAttributeValue("http://schemas.android.com/apk/res-auto",
                  "value"), NumberStyles.Any, CultureInfo.InvariantCulture, out localvalue))
          {
            this.Value = localvalue;
          }
          else
          {
            this.Value = double.NaN;
          }
        }
      }
      catch (Exception ex)
      {
      }
    }
  }
  /// <summary>
  /// Android input filter that checks each edit against the full text it would produce; returning
  /// an empty string drops the edit, and returning null accepts it as typed.
  /// </summary>
  public class DecimalFilter : Java.Lang.Object, IInputFilter
  {
    protected static ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    private readonly char _charDecimalSep;

    public DecimalFilter(char charDecimalSeperator, int numberOfDecimals)
    {
      _charDecimalSep = charDecimalSeperator;
      NumberOfDecimals = numberOfDecimals;
    }

    public int NumberOfDecimals { get; set; }

    /// <summary>
    /// Zero until set; EditTextDecimal copies its own limit here in UpdateInputListener.
    /// </summary>
    public int NumberOfPreDecimals { get; set; }

    private bool NumberOfDecimalsValid(string text)
    {
      if (string.IsNullOrEmpty(text))
      {
        return true;
      }

      // Example: for "-12.345" with '.', the separator is at index 3, giving 7 - 3 - 1 = 3
      // decimals; leading digits are 7 - 3 - 1 (minus) - 1 (separator) = 2.
      var indexOfDecimalSeperator = text.IndexOf(_charDecimalSep);
      int decimalLength = 0;
      if (indexOfDecimalSeperator >= 0)
      {
        decimalLength = text.Length - indexOfDecimalSeperator - 1;
      }
      // A minus is discounted only when it is the first character; FilterFormatted rejects a minus
      // anywhere else.
      int preDecimalLength = text.Length - decimalLength - (text[0] != '-' ? 0 : 1);
      var decimalSeparatorCount = (indexOfDecimalSeperator < 0) ? 0 : 1;
      preDecimalLength -= decimalSeparatorCount;
      if (decimalLength > NumberOfDecimals || preDecimalLength > NumberOfPreDecimals)
      {
        return false;
      }

      return true;
    }

    public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source,
      int start, int end, Android.Text.ISpanned dest, int dstart, int dend)
    {
      // Rebuilds the text as it would read after the edit: dest loses the range dstart to dend,
      // and the inserted slice of source goes in its place.
      var sourceAsString = source.ToString().Substring(start, end - start);
      var newValue = dest.ToString().Remove(dstart, dend - dstart).Insert(dstart, sourceAsString);
      // Rejects too many digits on either side, more than one separator or minus, or a minus past
      // the start; for example, typing '-' after "5" gives "5-", whose minus at index 1 is
      // refused.
      if (!NumberOfDecimalsValid(newValue) || newValue.Where(item => item == _charDecimalSep)
       .Count() > 1 || newValue.Count(item => item == '-') > 1 || newValue.LastIndexOf("-") > 0)
      {
        return new Java.Lang.String("");
      }

      return null;
    }
  }
}
