/*
 * Shows and edits a color attribute. The constructor reads the field's IColorField color, falling
 * back to black, into a hex string for the view. The ChooseColor command opens a color picker
 * seeded with that color. When the picker closes with OK, the chosen color is written to the field
 * as an RgbColorClass, stored as ColorValue (what the base class sees through Value), and turned
 * into a new hex string. HintText asks for a value while ColorValue is null and the field is
 * required.
 */
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Map;
using MvvmCross.Core.ViewModels;
using System;
using System.Drawing;
using System.Windows.Input;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class ColorAttributeViewModel : AttributeViewModel
    {
        private IRow m_feature;
        private IField m_field;
        private IColorField m_typedField;
        private int m_intTableIndex;
        private string m_color;
        private IColor m_colorValue;

        public ColorAttributeViewModel(IField field, IRow feature, int tableIndex)
            : base(field, feature, tableIndex)
        {
            m_field = field;
            m_typedField = (IColorField)m_field;
            m_feature = feature;
            m_intTableIndex = tableIndex;

            Name = Strings.Color;
            var defaultColor = System.Drawing.Color.Black.ToArgb();
            var currentColor = m_typedField.Color != null ? System.Drawing.Color.FromArgb(m_typedField.Color.ARGB).ToArgb() : defaultColor;
            // X8 writes the ARGB int as eight hex digits with alpha first, so black gives
            // #FF000000.
            m_color = string.Format("#{0:X8}", currentColor);


            // Failures while building or showing the dialog are logged rather than passed up to
            // the view.
            ChooseColor = new MvxCommand(() =>
            {
                try
                {
                    ColorPickerDialogViewModel ClrPickerDialog = new ColorPickerDialogViewModel();

                    ClrPickerDialog.OnClosed += (o) =>
                    {
                        try
                        {
                            // Any result other than OK leaves the field, ColorValue and Color as
                            // they were.
                            if (o == ALRINOR.Zeno.Framework.DialogViewResult.OK)
                            {
                                System.Drawing.Color clrChosen = System.Drawing.Color.FromArgb(ClrPickerDialog.Color.ToArgb());
                                IRgbColor rgbCol = new RgbColorClass();
                                rgbCol.ARGB = clrChosen.ToArgb();
                                m_typedField.Color = rgbCol;
                                // The Color hex string is recomputed here from the chosen colour.
                                ColorValue = rgbCol;
                                Color = string.Format("#{0:X8}", clrChosen.ToArgb());
                            }
                        }
                        catch (Exception ex) { log.Error(ex); }
                    };

                    // The picker opens on the field's current color, or on black when none is set.
                    System.Drawing.Color curCol = System.Drawing.Color.FromArgb(m_typedField.Color != null ? m_typedField.Color.ARGB : System.Drawing.Color.Black.ToArgb());
                    ClrPickerDialog.Color = curCol;

                    Framework.MvxExtensions.ShowDialogViewModel(null, ClrPickerDialog);
                }
                catch (Exception ex) { log.Error(ex); }
            });
        }

        public ICommand ChooseColor { get; set; }

        public string Color
        {
            get
            {
                return m_color;
            }
            set
            {
                m_color = value;
                RaisePropertyChanged(() => Color);
            }
        }

        public string HintText
        {
            get
            {
                return Value == null && Field.IsRequired() ? Strings.RequiredValueHintText : "";
            }
        }

        protected override object Value
        {
            get
            {
                return ColorValue;
            }
            set
            {
                ColorValue = (IColor)value;
            }
        }

        /// <summary>
        /// This setter raises no change notification, so a bound HintText is not refreshed when
        /// ColorValue changes.
        /// </summary>
        public IColor ColorValue
        {
            get { return m_colorValue; }
            set { m_colorValue = value; }
        }
    }
}
