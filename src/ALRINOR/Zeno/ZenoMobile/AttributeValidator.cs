/*
 * Checks one value against a geodatabase field's rules and reports the outcome through Validate's
 * return value and a Message for the user. Validate works in stages: it handles null against the
 * required flag, then runs a parse and range check for the field's type, then applies the field's
 * domain if there is one. A failure in the type stage, overflow included, produces a range message
 * built by GetMinMaxValues from the type's limits. A numeric domain that rejects the value
 * produces a message built from its own bounds or its digit count.
 */
using ALRINOR.Zeno.GeoDatabase;
using log4net;
using System;
using System.Reflection;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class AttributeValidator : IValidator
    {
         private static ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// The field whose type, length, required flag and domain drive the checks.
        /// </summary>
        private IField m_fld;

        public AttributeValidator(IField fld)
        {
            m_fld = fld;
        }

        /// <summary>
        /// Explains the last result and is meant to be read after Validate returns false. Success
        /// leaves it at the generic invalid text.
        /// </summary>
        public string Message
        {
            get;
            set;
        }

        /// <summary>
        /// Formats the bounds in the current UI culture and uses the type's own limit for any null
        /// bound; other field types leave both strings empty. For a short field with no bounds it
        /// gives Int16.MinValue and UInt16.MaxValue, that is -32768 and 65535.
        /// </summary>
        private void GetMinMaxValues(object objMinVal, object objMaxVal,out string strMinVal, out string strMaxVal)
        {
            strMinVal = "";
            strMaxVal = "";
            var culture = System.Globalization.CultureInfo.CurrentUICulture;
            switch (m_fld.Type)
            {
                case alrinorFieldType.alrinorFieldTypeShort:
                    strMinVal = objMinVal != null ? Convert.ToInt16(objMinVal).ToString(culture) : Int16.MinValue.ToString(culture);
                    strMaxVal = objMaxVal != null ? Convert.ToUInt16(objMaxVal).ToString(culture) : UInt16.MaxValue.ToString(culture);
                    break;
                case alrinorFieldType.alrinorFieldTypeInteger:
                    strMinVal = objMinVal != null ? Convert.ToInt32(objMinVal).ToString(culture) : Int32.MinValue.ToString(culture);
                    strMaxVal = objMaxVal != null ? Convert.ToUInt32(objMaxVal).ToString(culture) : UInt32.MaxValue.ToString(culture);
                    break;
                case alrinorFieldType.alrinorFieldTypeLong:
                    strMinVal = objMinVal != null ? Convert.ToInt64(objMinVal).ToString(culture) : Int64.MinValue.ToString(culture);
                    strMaxVal = objMaxVal != null ? Convert.ToUInt64(objMaxVal).ToString(culture) : UInt64.MaxValue.ToString(culture);
                    break;
                case alrinorFieldType.alrinorFieldTypeFloat:
                    strMinVal = objMinVal != null ? Convert.ToSingle(objMinVal).ToString(culture) : Single.MinValue.ToString(culture);
                    strMaxVal = objMaxVal != null ? Convert.ToSingle(objMaxVal).ToString(culture) : Single.MaxValue.ToString(culture);
                    break;
                case alrinorFieldType.alrinorFieldTypeDouble:
                    strMinVal = objMinVal != null ? Convert.ToDouble(objMinVal).ToString(culture) : Double.MinValue.ToString(culture);
                    strMaxVal = objMaxVal != null ? Convert.ToDouble(objMaxVal).ToString(culture) : Double.MaxValue.ToString(culture);
                    break;
            }
        }

        public bool Validate(object objValueToValidate)
        {
            bool bResult = false;
            // Reset on every call so that a message from an earlier call does not linger.
            Message = Strings.ValidationValueInvalid;
            try
            {
                // A null value is valid exactly when the field isn't required. Otherwise it fails
                // with the required message and no further checks run.
                if (objValueToValidate == null)
                {
                    bResult = !m_fld.IsRequired();
                    if (!bResult)
                        Message = Strings.ValidationValueRequired;
                    else
                        return true;

                    return false;
                }

                try
                {
                    switch (m_fld.Type)
                    {
                        case alrinorFieldType.alrinorFieldTypeString:
                            // A non-string value is checked through its ToString text. An empty
                            // string passes when the field isn't required. Length is capped by the
                            // field's Length: with Length 5, "abcdef" fails with the
                            // max-characters message.
                            string strVal = objValueToValidate is string ? (string)objValueToValidate : objValueToValidate.ToString();
                            if (string.IsNullOrEmpty(strVal) && m_fld.IsRequired())
                            {
                                Message = Strings.ValidationValueRequired;
                                return false;
                            }
                            if (strVal.Length > m_fld.Length)
                            {
                                Message = string.Format(Strings.ValidationTextMaxCharacters, m_fld.Length);
                                return false;
                            }
                            break;
                        case alrinorFieldType.alrinorFieldTypeFloat:
                            // Strings are parsed in the current culture, and a parse failure
                            // throws into the range-error catch. NaN passes unless the field is
                            // required.
                            var sVal = objValueToValidate is string ? float.Parse((string)objValueToValidate) : Convert.ToSingle( objValueToValidate);
                            if (Single.IsNaN(sVal) && m_fld.IsRequired())
                            {
                                Message = Strings.ValidationValueRequired;
                                return false;
                            }
                            // An infinite value is turned into an exception so it takes the same
                            // range-message path as an overflow.
                            if (Single.IsInfinity(sVal) || Single.IsNegativeInfinity(sVal))
                                throw new Exception();
                            break;
                        case alrinorFieldType.alrinorFieldTypeShort:
                        case alrinorFieldType.alrinorFieldTypeInteger:
                        case alrinorFieldType.alrinorFieldTypeLong:
                        case alrinorFieldType.alrinorFieldTypeDouble:
                            // Values for the whole-number types are read as a double only to learn
                            // their sign and to catch NaN.
                            var dVal = objValueToValidate is string ? Double.Parse((string)objValueToValidate) : Convert.ToDouble(objValueToValidate);
                            if (Double.IsNaN(dVal) && m_fld.IsRequired())
                            {
                                Message = Strings.ValidationValueRequired;
                                return false;
                            }
                            // The real range check is Convert.ChangeType, whose result is thrown
                            // away; it throws on overflow, and for strings on text that isn't a
                            // whole number. Non-negative values are tried against the unsigned
                            // type and negative ones against the signed type, so a short accepts
                            // -32768 to 65535, and 70000 ends in the catch.
                            switch (m_fld.Type)
                            {
                                case alrinorFieldType.alrinorFieldTypeShort:
                                    if (dVal >= 0)
                                        Convert.ChangeType(objValueToValidate, typeof(ushort));
                                    else
                                        Convert.ChangeType(objValueToValidate, typeof(Int16));
                                    break;
                                case alrinorFieldType.alrinorFieldTypeInteger:
                                    if (dVal >= 0)
                                        Convert.ChangeType(objValueToValidate, typeof(uint));
                                    else
                                        Convert.ChangeType(objValueToValidate, typeof(int));
                                    break;
                                case alrinorFieldType.alrinorFieldTypeLong:
                                    if (dVal >= 0)
                                        Convert.ChangeType(objValueToValidate, typeof(ulong));
                                    else
                                        Convert.ChangeType(objValueToValidate, typeof(long));
                                    break;
                            }
                            break;
                    }
                }
                catch (Exception)
                {
                    // Every parse or conversion failure is reported with the field type's full
                    // limits, not the domain's bounds.
                    string strMinVal;
                    string strMaxVal;
                    GetMinMaxValues(null, null, out strMinVal, out strMaxVal);
                    Message = string.Format(Strings.ValidationDataRange, strMinVal, strMaxVal);
                    return false;
                }
                bResult = true;
                IDomain dom = m_fld.Domain;
                if (dom != null)
                {
                    // The domain's verdict becomes the result. When a numeric domain rejects the
                    // value, integer fields whose domain has neither bound get the max-characters
                    // text with NumberOfDigits. Other fields get a range from the domain bounds,
                    // with type limits filling a null bound: an Integer domain with MinValue 1 and
                    // no maximum reads 1 to 4294967295. A non-numeric domain leaves the generic
                    // text.
                    if (!(bResult = dom.Validate(objValueToValidate)))
                    {
                        INumericDomain numDom = cast<INumericDomain>.obj(dom);
                        if (numDom != null)
                        {
                            alrinorFieldType fldType = m_fld.Type;
                            var objMinVal = numDom.MinValue;
                            var objMaxVal = numDom.MaxValue;
                            if (objMinVal == null && objMaxVal == null && (fldType == alrinorFieldType.alrinorFieldTypeShort
                                || fldType == alrinorFieldType.alrinorFieldTypeInteger
                                || fldType == alrinorFieldType.alrinorFieldTypeLong)
                                )
                            {
                                Message = string.Format(Strings.ValidationTextMaxCharacters, numDom.NumberOfDigits);
                            }
                            else
                            {
                                string strMinVal;
                                string strMaxVal;
                                GetMinMaxValues(objMinVal, objMaxVal, out strMinVal, out strMaxVal);
                                Message = string.Format(Strings.ValidationDataRange, strMinVal, strMaxVal);
                            }

                        }
                    }
                }
            }
            catch(Exception e)
            {
                // Errors outside the type stage are only logged, and the method returns bResult as
                // it stood when the error happened.
                log.Error(e);
            }
              return bResult;
        }
    }
}
