/*
 * Checks that AttributeValidator accepts or refuses a value based on the field's type, text
 * length, required flag and numeric domain. After a refusal, Message holds the matching text.
 */
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.ZenoMobile;
using Xunit;

namespace ZenoMobile.Tests
{
	public class EditingTests
	{
		static IField Field(alrinorFieldType type, int length = 0, bool required = false, IDomain domain = null)
		{
			IField fld = new FieldClass();
			fld.Name = "Attr";
			fld.Type = type;
			// Length and domain are set only when given, so other fields keep the defaults of a
			// new FieldClass.
			if (length > 0)
				fld.Length = length;
			fld.Required = required;
			if (domain != null)
				fld.Domain = domain;
			return fld;
		}

		[Fact]
		public void AttributeValidatorChecksTextLengthAndRequiredValues()
		{
			var validator = new AttributeValidator(Field(alrinorFieldType.alrinorFieldTypeString, 5, true));
			Assert.True(validator.Validate("abcde"));
			// The length limit is 5, so five characters pass and six are refused.
			Assert.False(validator.Validate("abcdef"));
			Assert.Equal(Strings.ValidationTextMaxCharacters, validator.Message);
			Assert.False(validator.Validate(null));
			Assert.Equal(Strings.ValidationValueRequired, validator.Message);
			// The same null passes when the field is not required.
			Assert.True(new AttributeValidator(Field(alrinorFieldType.alrinorFieldTypeString, 5)).Validate(null));
		}

		[Fact]
		public void AttributeValidatorKeepsIntegersInTheRangeOfTheirFieldType()
		{
			var validator = new AttributeValidator(Field(alrinorFieldType.alrinorFieldTypeShort));
			Assert.True(validator.Validate(40000));
			Assert.False(validator.Validate(-40000));
			Assert.Equal(Strings.ValidationDataRange, validator.Message);
			// Text that is not a number is refused for an integer field.
			Assert.False(validator.Validate("abc"));
			// An Integer field takes -40000.
			Assert.True(new AttributeValidator(Field(alrinorFieldType.alrinorFieldTypeInteger)).Validate(-40000));
		}

		[Fact]
		public void AttributeValidatorRefusesValuesOutsideTheFieldsNumericDomain()
		{
			INumericDomain range = new NumericDomainClass();
			range.MinValue = 0.0;
			range.MaxValue = 10.0;
			var validator = new AttributeValidator(Field(alrinorFieldType.alrinorFieldTypeDouble, domain: (IDomain)range));
			Assert.True(validator.Validate(5.5));
			// The domain spans 0 to 10: 5.5 lies inside, and 10.5 is refused with the data-range
			// message.
			Assert.False(validator.Validate(10.5));
			Assert.Equal(Strings.ValidationDataRange, validator.Message);
		}
	}
}
