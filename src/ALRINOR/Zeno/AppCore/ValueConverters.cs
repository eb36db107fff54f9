using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using Android.Graphics;
using Android.Text;
using Android.Views;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Geometry;
using MvvmCross.Platform.Converters;

namespace ALRINOR.Zeno.AppCore
{
    /// <summary>
    /// true gives Visible, false Gone
    /// </summary>
    public class BoolToVisibilityValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value is bool && (bool)value) ? ViewStates.Visible : ViewStates.Gone;
        }
    }

    /// <summary>
    /// The ZenoVisibility of a view model as the view's visibility
    /// </summary>
    public class ZenoVisibilityToVisibilityValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value is ZenoVisibility ? (ZenoVisibility)value : ZenoVisibility.Visible)
            {
                case ZenoVisibility.Invisible:
                    return ViewStates.Invisible;
                case ZenoVisibility.Gone:
                    return ViewStates.Gone;
                default:
                    return ViewStates.Visible;
            }
        }
    }

    /// <summary>
    /// The image file at a path as a bitmap (null if there is no file)
    /// </summary>
    public class PathToImageValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string strPath = value as string;
            return string.IsNullOrEmpty(strPath) || !File.Exists(strPath) ? null : BitmapFactory.DecodeFile(strPath);
        }
    }

    /// <summary>
    /// A date that may be missing as text (the parameter is the format) and back
    /// </summary>
    public class NullableDateTimeValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime? dt = value as DateTime?;
            return dt.HasValue ? dt.Value.ToString(parameter as string, culture) : string.Empty;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime dt;
            return DateTime.TryParse(value as string, culture, DateTimeStyles.None, out dt) ? (DateTime?)dt : null;
        }
    }

    /// <summary>
    /// The keyboard an attribute's field type needs
    /// </summary>
    public class DataTypeToKeyBoardFlagValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value is alrinorFieldType ? (alrinorFieldType)value : alrinorFieldType.alrinorFieldTypeString)
            {
                case alrinorFieldType.alrinorFieldTypeShort:
                case alrinorFieldType.alrinorFieldTypeInteger:
                case alrinorFieldType.alrinorFieldTypeLong:
                    return InputTypes.ClassNumber | InputTypes.NumberFlagSigned;
                case alrinorFieldType.alrinorFieldTypeFloat:
                case alrinorFieldType.alrinorFieldTypeDouble:
                    return InputTypes.ClassNumber | InputTypes.NumberFlagSigned | InputTypes.NumberFlagDecimal;
                case alrinorFieldType.alrinorFieldTypeDate:
                    return InputTypes.ClassDatetime;
                default:
                    return InputTypes.ClassText;
            }
        }
    }

    /// <summary>
    /// The items of a list as one text, separated by the parameter (default ", ")
    /// </summary>
    public class ConcatListItemsValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            IEnumerable items = value as IEnumerable;
            if (items == null || value is string)
                return value;
            return string.Join((parameter as string) ?? ", ", items.Cast<object>());
        }
    }

    /// <summary>
    /// A length in meters as text in the unit of length of the settings, with its abbreviation (the parameter is the number of decimals)
    /// </summary>
    public class ValueToUIUnitValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is IConvertible))
                return value;
            double dValue = System.Convert.ToDouble(value, culture);
            int nDecimals = parameter == null ? 3 : System.Convert.ToInt32(parameter, CultureInfo.InvariantCulture);
            UnitSettings unitSettings = (UnitSettings)ZenoApp.GetInstance().SystemSettings.Get(UnitSettings.Name);
            SpatialReferences.IScalarReference unit = unitSettings.UnitOfLength;
            return string.Format(culture, "{0} {1}", Math.Round(dValue / unit.ConversionFactor, nDecimals).ToString("F" + nDecimals, culture), unit.Abbreviation);
        }
    }

    /// <summary>
    /// One coordinate of a point as text: the parameter names the axis and the decimals, e.g. "X:3"; a missing height gives ""
    /// </summary>
    public class FormatCoordinateValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            IPoint point = value as IPoint;
            if (point == null)
                return string.Empty;
            string[] format = ((parameter as string) ?? "X:3").Split(':');
            int nDecimals = format.Length > 1 ? int.Parse(format[1], CultureInfo.InvariantCulture) : 3;
            double dValue;
            switch (format[0].ToUpperInvariant())
            {
                case "Y":
                    dValue = point.Y;
                    break;
                case "Z":
                    dValue = point.Z;
                    break;
                default:
                    dValue = point.X;
                    break;
            }
            return double.IsNaN(dValue) ? string.Empty : dValue.ToString("F" + nDecimals, culture);
        }
    }

    /// <summary>
    /// A System.Drawing.Color as an Android color
    /// </summary>
    public class SystemColorToAndroidColorValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            System.Drawing.Color color = value is System.Drawing.Color ? (System.Drawing.Color)value : System.Drawing.Color.Transparent;
            return new Color(color.R, color.G, color.B, color.A);
        }
    }
}
