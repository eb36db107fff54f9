/*
 * A compound view that stacks a text field, a validation message and an error mark vertically, and
 * exposes the field's text, hint, input type and enabled state as properties. IsValid drives the
 * error display: false shows the message and the mark, while true clears the message and hides
 * both. Every property forwards to child views found during Initialize, so the inflated layout
 * must supply all three ids.
 */
using System;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using log4net;
using ALRINOR.Zeno.AppCore;

namespace ALRINOR.Zeno.Framework
{
    public class ValidatableEditText : LinearLayout
    {
        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        private Context m_context;
        /// <summary>
        /// Public so that ValidateableEditTextTargetBinding can subscribe to its TextChanged event.
        /// </summary>
        public EditText m_editText;
        internal TextView m_validationView;
        private ImageView m_errorMark;
        private bool m_isValid;

        /// <summary>
        /// The constructor the runtime uses to wrap an existing Java object. It does not call
        /// Initialize, so the child fields stay null on this path.
        /// </summary>
        protected ValidatableEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference,transfer){}

        public ValidatableEditText (Context context) : base(context) {
            Initialize(context);
        }

        public ValidatableEditText (Context context, IAttributeSet attrs) : base (context, attrs)
        {
            Initialize(context);
        }

        public ValidatableEditText (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle)
        {
            Initialize(context);
        }

        private void Initialize (Context context)
        {
            try
            {
                Orientation = global::Android.Widget.Orientation.Vertical;
                m_context = context;
                // Inflating with this view as root adds the layout's children to this
                // LinearLayout, which is what the lookups below search.
                View view = Inflate(context, Resource.Layout.validatable_edittext, this);
                m_editText = view.FindViewById<EditText>(Resource.Id.textToValidate);
                m_validationView = view.FindViewById<TextView>(Resource.Id.validationMessage);
                m_errorMark = view.FindViewById<ImageView>(Resource.Id.errorMark);
                // Starts out valid, so the message and the mark begin hidden.
                IsValid = true;
                // The default input is plain text with suggestions switched off.
                InputType = global::Android.Text.InputTypes.ClassText | global::Android.Text.InputTypes.TextFlagNoSuggestions;
            }
            catch (Exception ex)
            {
                log.Error(null, ex);
            }
        }
        
        public InputTypes InputType
        {
            get { return m_editText.InputType; }
            set { m_editText.InputType = value; }
        }

        public string ValidationMessage
        {
            get { return m_validationView.Text; }
            set { m_validationView.Text = value; }
        }

        public bool Enabled 
        {
            get { return m_editText.Enabled; }
            set { m_editText.Enabled = value; }
        }

        /// <summary>
        /// Setting false shows whatever message text is currently set. Setting true also erases
        /// that text, so a message has to be set again after every return to valid.
        /// </summary>
        public bool IsValid 
        {
            get { return m_isValid; }
            set
            {
                m_isValid = value;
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

        public string Text
        {
            get
            {
                return m_editText.Text;
            }

            set
            {
                // Assigns only when the value differs, so a two-way binding writing back the same
                // text does not rewrite the field.
                if (m_editText.Text != value)
                    m_editText.Text = value;
            }
        }
        public string Hint
        {
            get
            {
                return m_editText.Hint;
            }

            set
            {
                // The same guard as Text: the hint is written only when it changes.
                if (m_editText.Hint != value)
                {
                    m_editText.Hint = value;
                }
            }
        }
    }
}
