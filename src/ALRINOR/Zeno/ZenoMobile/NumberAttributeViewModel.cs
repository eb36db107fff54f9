/*
 * Edits a numeric field as a nullable double and converts it to and from the display unit chosen
 * in the system unit settings. Init picks the number of decimals and adds the attribute validator;
 * the Value setter turns the stored cell into Number in the settings unit, and the getter converts
 * Number back into the field's unit and numeric type when Store writes it. Each change to Number
 * marks the attribute dirty and validates it again. Conversion applies only when the field has a
 * unit whose base code matches the length or area unit in the settings.
 */
using System;
using System.Linq;
using System.Text;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.SpatialReferences;
using ALRINOR.Zeno.Framework;
using MvvmCross.Core.ViewModels;
using ALRINOR.Zeno;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class NumberAttributeViewModel : AttributeViewModel
    {
        private string m_validationMessage;
        private int m_numberOfDecimals;
        private double? m_number;
        private UnitSettings m_unitSettings;

        public NumberAttributeViewModel()
        { }

        public NumberAttributeViewModel(IField field, IRow feature, int columnIndex)
            : base(field, feature, columnIndex)
        {
        }

        protected override void Init()
        {
            // Only one validator is added, and it is built from the field.
            Validators.Add(new AttributeValidator(Field));

            alrinorFieldType type = Field.Type;
            // A numeric domain decides the decimals; otherwise the integer types (short, integer,
            // long) get 0 decimals and every other type gets 8.
            INumericDomain nDomain = cast<INumericDomain>.obj(Field.Domain);
            if (nDomain != null)
            {
                NumberOfDecimals = nDomain.NumberOfDecimals;
            }
            else if (type == alrinorFieldType.alrinorFieldTypeShort ||
                        type == alrinorFieldType.alrinorFieldTypeInteger ||
                        type == alrinorFieldType.alrinorFieldTypeLong)
            {
                NumberOfDecimals = 0;
            }
            else
            {
                NumberOfDecimals = 8;
            }

            // The settings are cached for Abbreviation, while Value and
            // GetScalarReferenceFromSettings look them up again on each call.
            m_unitSettings = ZenoApp.GetInstance().SystemSettings.Get(UnitSettings.Name) as UnitSettings;
        }

        protected override object Value
        {
            get
            {
                double? value = Number;
                // NaN is treated as empty, so it is stored as null.
                if (value != null && double.IsNaN(value.Value)) value = null;

                if (Field.Unit != null && value != null && ZenoApp.GetInstance().SystemSettings.Get(UnitSettings.Name) is UnitSettings)
                {
                    IScalarReference scalarRef = GetScalarReferenceFromSettings(Field);
                    if (scalarRef != null)
                    {
                        // Converts the display value in the settings unit into the field's own
                        // unit before storing it.
                        value = scalarRef.Convert(value.Value, Field.Unit);
                    }
                }

                switch (Field.Type)
                {
                    // The nullable explicit casts truncate toward zero, so 3.7 becomes 3 for an
                    // integer field, and null stays null.
                    case alrinorFieldType.alrinorFieldTypeShort:
                        return (short?)value;
                    case alrinorFieldType.alrinorFieldTypeInteger:
                        return (int?)value;
                    case alrinorFieldType.alrinorFieldTypeLong:
                        return (long?)value;
                    case alrinorFieldType.alrinorFieldTypeFloat:
                        return (float?)value;
                    case alrinorFieldType.alrinorFieldTypeDouble:
                        return value;
                    default:
                        // Any type not listed above is returned as a double.
                        return value;
                }
            }
            set
            {
                if (value == null)
                {
                    Number = null;
                }
                else
                {
                    double v = Convert.ToDouble(value);

                    if (Field.Unit != null)
                    {
                        IScalarReference scalarRef = GetScalarReferenceFromSettings(Field);
                        if (scalarRef != null)
                        {
                            // Converts the stored value from the field's unit into the settings
                            // unit for display; with no matching settings unit, the value is shown
                            // as stored.
                            v = Field.Unit.Convert(v, scalarRef);
                        }
                    }

                    Number = v;
                }
            }
        }

        public double? Number
        {
            // NaN is reported as null, so bindings and validators never see NaN.
            get { return m_number.HasValue && !double.IsNaN(m_number.Value) ? m_number : null; }
            set
            {
                // Every assignment marks the attribute dirty and revalidates it, including the one
                // made while loading, which LoadValues then clears.
                m_bDirty = true;
                m_number = value;
                Validate();
                RaisePropertyChanged(() => Number);
            }
        }

        public string HintText
        {
            // Should return: "Required Value" if the field is required and the attribute value is empty
            get { return (Number != null && !Double.IsNaN(Number.Value)) || !Field.IsRequired() ? "" : Strings.RequiredValueHintText; }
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

        /// <summary>
        /// Always true, so the view pads values to NumberOfDecimals.
        /// </summary>
        public bool ShowTrailingZeros
        {
            get { return true; }
        }

        public int NumberOfDecimals
        {
            get { return m_numberOfDecimals; }
            set
            {
                m_numberOfDecimals = value;
                RaisePropertyChanged(() => NumberOfDecimals);
            }
        }

        public string Abbreviation
        {
            get
            {
                // Shows an abbreviation only when the field has a unit, a number is present and
                // unit settings were found in Init; the settings unit is looked up by the field
                // unit's base code.
                if (Field.Unit != null)
                {
                    if (Number != null && m_unitSettings != null)
                    {
                        return m_unitSettings.GetUnitByType((alrinorScalarReferenceBaseType)Field.Unit.Base.Code).Abbreviation;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Compares base codes, first against length and then against area, and returns the
        /// matching settings unit; it returns null when no settings exist or neither base matches,
        /// and in that case no conversion is done.
        /// </summary>
        private IScalarReference GetScalarReferenceFromSettings(IField row)
        {
            UnitSettings unitSettings = ZenoApp.GetInstance().SystemSettings.Get(UnitSettings.Name) as UnitSettings;
            if (unitSettings != null)
            {
                if (Field.Unit.Base.Code == unitSettings.UnitOfLength.Base.Code) return unitSettings.UnitOfLength;
                if (Field.Unit.Base.Code == unitSettings.UnitOfArea.Base.Code) return unitSettings.UnitOfArea;
            }

            return null;
        }

        public override bool Validate()
        {
            // Auto fields are always valid and keep their previous message.
            if (Field.TryCast<IAutoField>())
            {
                IsValid = true;
            }
            else
            {
                // All stops at the first failing validator, so ValidationMessage holds that
                // validator's message; on success the message is cleared.
                IsValid = Validators.All(item =>
                {
                    if (!item.Validate(Number))
                    {
                        ValidationMessage = item.Message;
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

        public override object ConvertToValue(string input)
        {
            // Empty or whitespace input means no value.
            if (string.IsNullOrWhiteSpace(input)) return null;

            // double.Parse uses the current culture and throws on text that is not a number, so
            // callers must handle the exception.
            return double.Parse(input);
        }
    }
}
