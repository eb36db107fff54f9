/*
 * Edits a colour field through a colour picker dialog opened by Load. The picker starts at the
 * field's colour, or black when it has none; on OK the chosen colour is converted to an RGB
 * colour, written to the field at once and kept in ColorValue. Cancelling or closing any other way
 * leaves the field as it was, and errors inside the callback are logged rather than thrown.
 */
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Map;
using System;
using System.Drawing;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.ZenoMobile
{
  public class FeatureSchemeAttributeColorEditorViewModel : FeatureSchemeAttributeBaseDialogViewModel
  {
    private IField m_field;
    private IColorField m_typedField;
    private IColor m_colorValue;

    protected override void InitFromBundle(IMvxBundle parameters)
    {
    }

    public FeatureSchemeAttributeColorEditorViewModel(IField field) : base(field)
    {
      this.m_field = field;
      // Explicit cast, so a field that is not a colour field throws InvalidCastException here.
      this.m_typedField = (IColorField) this.m_field;
    }

    public IColor ColorValue
    {
      get => this.m_colorValue;
      set => this.m_colorValue = value;
    }

    public override bool Save()
    {
      // Writes back ColorValue when the picker was applied in this session; otherwise the field's
      // existing colour is kept.
      if (this.ColorValue != null)
        this.m_typedField.Color = this.ColorValue;
      return true;
    }

    public override void Load()
    {
      ColorPickerDialogViewModel ClrPickerDialog = new ColorPickerDialogViewModel();
      ClrPickerDialog.OnClosed += (DialogEvents.OnClosedEventHandler) (o =>
      {
        try
        {
          if (o != DialogViewResult.OK)
            return;
          // The picker colour goes through its ARGB integer into an RgbColorClass, the type the
          // field stores.
          Color drawingColor = Color.FromArgb(ClrPickerDialog.Color.ToArgb());
          IRgbColor rgbColor = (IRgbColor) new RgbColorClass()
          {
            ARGB = drawingColor.ToArgb()
          };
          this.m_typedField.Color = (IColor) rgbColor;
          this.ColorValue = (IColor) rgbColor;
        }
        catch (Exception ex)
        {
          FeatureSchemeAttributeBaseDialogViewModel.log.Error((object) ex);
        }
      });
      ClrPickerDialog.Color = Color.FromArgb(this.m_typedField.Color != null ? ((_IColor) this.m_typedField.Color).ARGB : Color.Black.ToArgb());
      // Shown without a parent view model; Load returns before the dialog closes, so the field
      // changes later in the callback.
      MvxExtensions.ShowDialogViewModel((IMvxViewModel) null, (MvxViewModel) ClrPickerDialog);
    }
  }
}
