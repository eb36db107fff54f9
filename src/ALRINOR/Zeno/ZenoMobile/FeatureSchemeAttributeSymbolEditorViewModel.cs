/*
 * Edits a symbol field by showing every symbol of the field's symbol domain in a picker dialog.
 * Each grid entry carries its domain index as SymbolStyle, and on OK that index is looked up in
 * the domain again and assigned to the field straight away. Cancelling leaves the field's symbol
 * unchanged, errors in the callback are logged, and Save has nothing left to write.
 */
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Map;
using System;
using MvvmCross.Core.ViewModels;

namespace ALRINOR.Zeno.ZenoMobile
{
  public class FeatureSchemeAttributeSymbolEditorViewModel : FeatureSchemeAttributeBaseDialogViewModel
  {
    private ISymbolField m_field;
    private ISymbolDomain m_symDomain;
    private ISymbol m_selectedSymbol;
    private ISimplePointSymbol m_typedPointSymbol;
    private ISimpleLineSymbol m_typedLineSymbol;
    private ISimpleFillSymbol m_typedPolySymbol;
    private IMonochromeImageSymbol m_typedMonochromeSymbol;

    /// <summary>
    /// Explicit cast, so a field that is not a symbol field throws InvalidCastException.
    /// </summary>
    public FeatureSchemeAttributeSymbolEditorViewModel(IField field) : base(field) => this.m_field = (ISymbolField) field;

    protected override void InitFromBundle(IMvxBundle parameters)
    {
    }

    public override bool Save()
    {
      // The chosen symbol is written to the field as soon as the picker is applied.
      return true;
    }

    public override void Load()
    {
      this.m_selectedSymbol = this.m_field.Symbol;
      // The domain must be a symbol domain; the cast throws otherwise.
      this.m_symDomain = (ISymbolDomain) this.m_featureField.Domain;
      SymbolPickerDialogViewModel m_symblPickerDialog = new SymbolPickerDialogViewModel(3);
      m_symblPickerDialog.OnClosed += (DialogEvents.OnClosedEventHandler) (o =>
      {
        try
        {
          if (o != DialogViewResult.OK)
            return;
          this.m_field.Symbol = this.m_symDomain.GetSymbol(m_symblPickerDialog.ChosenSymbol.SymbolStyle);
        }
        catch (Exception ex)
        {
          FeatureSchemeAttributeBaseDialogViewModel.log.Error((object) ex);
        }
      });
      // Domain indexes run 0 to NumSymbols - 1 and become the SymbolStyle values read back when
      // the dialog closes; no entry starts selected.
      for (int index = 0; index < this.m_symDomain.NumSymbols; ++index)
      {
        this.m_selectedSymbol = this.m_symDomain.GetSymbol(index);
        m_symblPickerDialog.SymbolsAvailable.Add(new SymbolPickerGridViewWrapper()
        {
          SymbolStyle = index,
          ShowableSymbol = this.m_selectedSymbol.GetImage(true),
          ShowBorder = true,
          IsSelected = false
        });
      }
      MvxExtensions.ShowDialogViewModel((IMvxViewModel) null, (MvxViewModel) m_symblPickerDialog);
    }
  }
}
