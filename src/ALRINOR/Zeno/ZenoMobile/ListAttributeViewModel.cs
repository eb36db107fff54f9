/*
 * Edits a list-domain attribute as a set of selectable items and stores the selection as one
 * semicolon-separated string. Items are built once from the field's IListDomain and handed by
 * reference to the selection dialog, which toggles their IsSelected flags. Refresh then derives
 * SelectedItems from those flags, and that setter marks the attribute dirty and validates. The
 * Value setter parses a stored string back into flags, adding values missing from the domain as
 * extra selected items.
 */
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.SurveyEngines;
using ALRINOR.Zeno.UIControls;
using MvvmCross.Core.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class ListAttributeViewModel : AttributeViewModel
    {
        public ListAttributeViewModel()
        {
            Init(false);
        }

        public ListAttributeViewModel(IField field, IRow feature, int columnIndex) : base(field, feature, columnIndex)
        {
            // The field's domain must be an IListDomain, or this cast throws.
            var listDomain = (IListDomain)Field.Domain;
            SelectFromList = new MvxCommand(() =>
            {
                try
                {
                    // The domain's single-select type opens the dialog in single selection; every
                    // other list type allows several.
                    var viewModel = new MultipleSelectionListDialogViewModel
                    {
                        Mode = listDomain.Type == ALRINOR.Zeno.GeoDatabase.alrinorListDomainType.alrinorListDomainSingleSelect
                        ? ALRINOR.Zeno.SurveyEngines.MultipleSelectionListDialogViewModel.SelectionMode.SingleSelection
                        : ALRINOR.Zeno.SurveyEngines.MultipleSelectionListDialogViewModel.SelectionMode.MultiSelection
                    };
                    // The array holds the same item objects as Items, so selections made in the
                    // dialog change Items directly.
                    var arrItems = new MultipleSelectionListItem[Items.Count];
                    Items.CopyTo(arrItems);
                    viewModel.Items = arrItems;
                    viewModel.Title = Name;
                    MvxExtensions.ShowDialogViewModel(null, viewModel);
                    viewModel.OnClosed += result =>
                    {
                        try
                        {
                            if (result == DialogViewResult.OK)
                            {
                                // OK keeps the dialog's flags and rebuilds SelectedItems from
                                // them.
                                Refresh();
                            }
                            else
                            {
                                // Cancel restores each flag from the last SelectedItems, undoing
                                // toggles made in the dialog.
                                foreach (var item in Items)
                                {
                                    item.IsSelected = SelectedItems.Contains(item);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex);
                        }
                    };
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            });
            Init(false);
        }

        protected override void Init()
        {
            Validators.Add(new AttributeValidator(Field));
        }

        protected override object Value
        {
            // Null when nothing is selected, else the item values joined in Items order, so
            // selected "A" and "C" give "A;C".
            get => SelectedItems == null || !SelectedItems.Any()
                ? null
                : string.Join(";", SelectedItems.Select(item => item.Value));
            set
            {
                if (value is string s)
                {
                    // For domain items A and B, input "A;X" adds X as an extra item labelled with
                    // its raw value, then selects A and X and clears B. Input "" splits into one
                    // empty value, which is added as an item unless the domain has it.
                    var values = s.Split(';');
                    // Nothing is rebuilt after the first call, so extra items from earlier
                    // assignments stay in Items and are just deselected when absent.
                    Init(false);
                    // Domain values are captured before the loop, so an unknown value repeated in
                    // the input is added once per repetition.
                    var domainValues = Items.Select(item => item.Value).ToArray();
                    foreach (var item in values.Where(item => !domainValues.Contains(item)))
                    {
                        Items.Add(new MultipleSelectionListItem
                        {
                            Value = item,
                            Text = item,
                            IsSelected = true
                        });
                    }
                    foreach (var item in Items)
                    {
                        item.IsSelected = values.Contains(item.Value);
                    }
                }
                // Non-string input, including null, leaves the flags alone and only recomputes
                // SelectedItems.
                Refresh();
            }
        }

        private bool m_initialized = false;

        public void Init(bool force = false)
        {
            // Passing force rebuilds Items from the domain, dropping extra items and all
            // selections.
            if (m_initialized && !force)
                return;
            m_initialized = true;
            Items = new List<MultipleSelectionListItem>();
            var domain = (IListDomain)Field.Domain;
            // Reads NumFields entries from the domain; an entry that fails to read or convert is
            // logged and skipped.
            for (var i = 0; i < domain.NumFields; i++)
            {
                try
                {
                    domain.GetItem(i, out object value, out string alias);
                    Items.Add(new MultipleSelectionListItem()
                    {
                        Value = (string)value,
                        Text = alias ?? value.ToString()
                    });
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
            Refresh();
            // Refresh assigns SelectedItems, which sets the dirty flag; clearing it afterwards
            // keeps a freshly loaded list from counting as an edit.
            m_bDirty = false;
        }

        public string HintText
        {
            // Value is null exactly when nothing is selected, so the hint shows for a required
            // field with an empty selection.
            get => Value != null || !Field.IsRequired()
                ? ""
                : ALRINOR.Zeno.ZenoMobile.Strings.RequiredValueHintText;
        }

        public string ValidationMessage
        {
            get => m_validationMessage;
            set
            {
                m_validationMessage = value;
                RaisePropertyChanged(() => ValidationMessage);
            }
        }

        public System.Windows.Input.ICommand SelectFromList
        {
            get => m_selectFromList;
            set
            {
                m_selectFromList = value;
                RaisePropertyChanged(() => SelectFromList);
            }
        }

        public IEnumerable<MultipleSelectionListItem> SelectedItems
        {
            get => m_selectedItems;
            set
            {
                m_bDirty = true;
                m_selectedItems = value;
                Validate();
                RaisePropertyChanged(() => SelectedItems);
            }
        }

        private void Refresh()
        {
            // Without Items nothing happens; otherwise SelectedItems becomes a new list holding
            // the flagged items.
            if (Items != null)
                SelectedItems = Items.Where(item => item.IsSelected).ToList();
        }

        private List<MultipleSelectionListItem> Items
        {
            get => m_items;
            set
            {
                m_items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        public override bool Validate()
        {
            if (trycast<IAutoField>.obj(Field))
                return IsValid = true;
            // Auto fields skip validation; otherwise the first failing validator's message is kept
            // and success clears it.
            IsValid = Validators.All(item =>
            {
                // Validators see the joined string from Value rather than the item objects.
                if (item.Validate(Value))
                    return true;
                ValidationMessage = item.Message;
                return false;
            });
            if (IsValid)
                ValidationMessage = null;
            return IsValid;
        }

        private System.Windows.Input.ICommand m_selectFromList;

        private List<MultipleSelectionListItem> m_items;
        private string m_validationMessage;
        private IEnumerable<MultipleSelectionListItem> m_selectedItems;
    }
}
