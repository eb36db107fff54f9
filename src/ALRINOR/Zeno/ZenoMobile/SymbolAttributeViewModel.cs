/*
 * Shows and edits a symbol attribute. The constructor reads the row's value at tableIndex as an
 * ISymbol and renders it to an Android Bitmap for the view. The ChooseSymbol command fills a
 * picker with every symbol of the field's ISymbolDomain, tagging each with its index. On OK it
 * looks the chosen index up in the domain again, stores the symbol on the field and as
 * SymbolValue, re-renders the bitmap and notifies the view. HintText asks for a value while
 * SymbolValue is null and the field is required.
 */
using Android.Graphics;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Map;
using MvvmCross.Core.ViewModels;
using System;
using System.Windows.Input;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class SymbolAttributeViewModel : AttributeViewModel
    {
        private IRow m_feature;
        private IField m_field;
        private int m_intTableIndex;
        private Bitmap m_symbol;
        private ISymbolDomain m_symDomain;
        private ISymbolField m_typedField;
        private ISymbol m_symbolValue;

        public SymbolAttributeViewModel(IField field, IRow feature, int tableIndex)
            : base(field, feature, tableIndex)
        {
            m_field = field;
            m_typedField = (ISymbolField)m_field;
            m_feature = feature;

            object feature_field_value = m_feature.GetValue(tableIndex);
            // A null row value leaves SymbolValue and the bitmap null; any other value must be an
            // ISymbol, or the cast throws.
            m_symbolValue = feature_field_value != null ? (ISymbol)feature_field_value : null;
            m_intTableIndex = tableIndex;

            Name = Strings.Symbol;
            Symbol = m_symbolValue != null ? m_symbolValue.GetImage(true) : null;

            ChooseSymbol = new MvxCommand(() =>
            {
                // The domain cast runs inside this try, so a field whose Domain is not an
                // ISymbolDomain is logged rather than thrown, and the domain is read afresh each
                // time the command runs.
                try
                {
                    //symbol chooser dialogs
                    m_symDomain = (ISymbolDomain)m_field.Domain;
                    SymbolPickerDialogViewModel m_symblPickerDialog = new SymbolPickerDialogViewModel();

                    m_symblPickerDialog.OnClosed += (o) =>
                    {
                        try
                        {
                            if (o == ALRINOR.Zeno.Framework.DialogViewResult.OK)
                            {
                                // ChosenSymbol.SymbolStyle holds the loop index i set below, so it
                                // maps straight back to GetSymbol; for example, picking the third
                                // tile gives style 2 and GetSymbol(2).
                                m_typedField.Symbol = m_symDomain.GetSymbol(m_symblPickerDialog.ChosenSymbol.SymbolStyle);
                                // The symbol value and the Symbol bitmap are both updated here.
                                SymbolValue = m_typedField.Symbol;
                                Symbol = SymbolValue != null ? SymbolValue.GetImage(true) : null;
                                // The Symbol setter raises no notification, so the new bitmap and
                                // the changed HintText are announced here.
                                RaisePropertyChanged(() => Symbol);
                                RaisePropertyChanged(() => HintText);
                            }

                        }
                        catch (Exception ex) { log.Error(ex); }
                    };

                    // Each domain symbol is rendered once per opening of the dialog, in domain
                    // order, with a border and unselected.
                    for (int i = 0; i < m_symDomain.NumSymbols; i++)
                    {
                        ISymbol inSymbol = m_symDomain.GetSymbol(i);
                        var symbol = new SymbolPickerGridViewWrapper()
                        {
                            SymbolStyle = i,
                            ShowableSymbol = inSymbol.GetImage(true),
                            ShowBorder = true,
                            IsSelected = false
                        };

                        m_symblPickerDialog.SymbolsAvailable.Add(symbol);
                    }

                    Framework.MvxExtensions.ShowDialogViewModel(null, m_symblPickerDialog);
                }
                catch (Exception ex) { log.Error(ex); }
            });
        }

        public ICommand ChooseSymbol { get; set; }

        public Bitmap Symbol
        {
            get
            {
                return m_symbol;
            }
            set
            {
                m_symbol = value;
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
                return SymbolValue;
            }
            set
            {
                SymbolValue = (ISymbol)value;
            }
        }

        public ISymbol SymbolValue
        {
            get { return m_symbolValue; }
            set { m_symbolValue = value; }
        }
    }
}
