/*
 * Edits a string field. Init adds an attribute validator built from the field. The Value setter
 * loads the cell into Text, and Text is handed back unchanged when Store writes it. Each change to
 * Text marks the attribute dirty and validates it again, and the first failing validator supplies
 * ValidationMessage. HintText shows the required-value hint only for a required field that is
 * empty.
 */
using System.Linq;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Framework;
using MvvmCross.Core.ViewModels;
using ALRINOR.Zeno;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class TextAttributeViewModel : AttributeViewModel
    {
        private string m_text;
        private string m_validationMessage;

        public TextAttributeViewModel(IField field, IRow feature, int columnIndex)
            : base(field, feature, columnIndex)
        {
        }

        public TextAttributeViewModel() : base()
        {
        }

        protected override void Init()
        {
            Validators.Add(new AttributeValidator(Field));
        }

        protected override object Value
        {
            get
            {
                return Text;
            }
            set
            {
                // Null or non-string cell values are shown as an empty string, so Store writes ""
                // rather than null for them once the attribute is dirty.
                Text = value is string ? (string)value : "";
            }
        }

        public string Text
        {
            get { return m_text; }
            set
            {
                // Marking the value dirty here means that only edits made after LoadValues clears
                // the flag are written back by Store.
                m_bDirty = true;
                m_text = value;
                Validate();
                RaisePropertyChanged(() => Text);
            }
        }

        public string HintText
        {
            // Should return: "Required Value" if the field is required and the attribute value is empty
            get { return !string.IsNullOrEmpty(Text) || !Field.IsRequired() ? "" : Strings.RequiredValueHintText; }
        }

        public string ValidationMessage
        {
            get { return m_validationMessage; }
            set
            {
                m_validationMessage = value;
                RaisePropertyChanged(() => ValidationMessage);
            }
        }

        public override bool Validate()
        {
            if (Field.TryCast<IAutoField>())
            {
                // Auto fields always count as valid, and their existing message is kept.
                IsValid = true;
            }
            else
            {
                // All stops at the first failing validator, so ValidationMessage holds that
                // validator's message; on success the message is cleared.
                IsValid = Validators.All(validator =>
                {
                    if (!validator.Validate(Text))
                    {
                        ValidationMessage = validator.Message;
                        return false;
                    }
                    return true;
                });
                if (IsValid)
                {
                    ValidationMessage = null;
                }
            }

            return IsValid;
        }
    }
}
