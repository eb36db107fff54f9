/*
 * View models for the dialogs that edit one attribute field of a feature scheme, with one editor
 * each for date/time, list, number, image and text fields. The abstract base wires an OK/Cancel
 * menubar. Apply calls the subclass's Save and raises OnClosed with OK only when Save returns
 * true, while Cancel raises OnClosed with Cancel without saving. When the view model is
 * initialised from its bundle, the base calls Load only if a field was passed in, so the editor
 * starts from that field's settings. A successful Save replaces m_featureField with a newly built
 * FieldClass, which callers then read through FeatureField.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using ALRINOR.Zeno.Framework;
using MvvmCross.Core.ViewModels;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Reflection;
using ALRINOR.Zeno.SurveyEngines;
using ALRINOR.Zeno.UIControls;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.AppCore;
using log4net;

namespace ALRINOR.Zeno.ZenoMobile
{
    public abstract class FeatureSchemeAttributeBaseDialogViewModel : MvxViewModel, IDialogEvents
    {
        /// <summary>
        /// Static logger shared by every editor subclass; because the declaring type is resolved in
        /// this class's static initializer, all entries carry the base class's name.
        /// </summary>
        protected static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// The field being edited: null when a new attribute is created, and after a successful
        /// Save it holds the newly built field; subclasses both read and replace it.
        /// </summary>
        protected internal IField m_featureField = null;
        OkCancelMenubarViewModel m_okCancelMenubarViewModel;

        public FeatureSchemeAttributeBaseDialogViewModel(IField field)
        {
            m_featureField = field;

            OkCancelMenubarViewModel = new OkCancelMenubarViewModel();
            // The dialog closes with OK only when Save returns true; a false result, or an
            // exception from Save, which is only logged, leaves the dialog open for correction.
            OkCancelMenubarViewModel.Apply = new MvxCommand(() =>
            {
                try
                {
                    if (Save())
                        InvokeOnClosed(DialogViewResult.OK);
                }
                catch (Exception e)
                {
                    log.Error(e);
                }
            });
            // Cancel never calls Save, so m_featureField keeps whatever value it had before the
            // dialog opened.
            OkCancelMenubarViewModel.Cancel = new MvxCommand(() =>
            {
                InvokeOnClosed(DialogViewResult.Cancel);
            });
        }

        public OkCancelMenubarViewModel OkCancelMenubarViewModel
        {
            get { return m_okCancelMenubarViewModel; }
            set
            {
                m_okCancelMenubarViewModel = value;
                RaisePropertyChanged(() => OkCancelMenubarViewModel);
            }
        }

        /// <summary>
        /// This could be null, if a new attribute is set
        /// </summary>
        public IField FeatureField
        {
            get { return m_featureField; }
        }

        /// <summary>
        /// Load runs only for an existing field, because the date/time, list, number and text Load
        /// overrides read m_featureField without null checks; any exception is logged and
        /// swallowed, so the dialog still opens with its default values.
        /// </summary>
        protected override void InitFromBundle(IMvxBundle parameters)
        {
            try
            {
                base.InitFromBundle(parameters);

                if (m_featureField == null)
                {
                    log.Debug("not loading default values no IField set");
                    return;
                }
                Load();
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }


        /// <summary>
        /// Save either builds the new field into m_featureField and returns true, or returns false
        /// when the existing field's type cannot carry this kind of attribute.
        /// </summary>
        public abstract bool Save();
        public abstract void Load();

        /// <summary>
        /// Handler exceptions are logged here so that a failing subscriber does not escape into the
        /// Apply or Cancel command.
        /// </summary>
        protected virtual void InvokeOnClosed(DialogViewResult result)
        {
            try
            {
                OnClosed?.Invoke(result);
            }
            catch (Exception e)
            {
                log.Error(e);
            }
        }

        public event DialogEvents.OnClosedEventHandler OnClosed;
    }

    public class FeatureSchemeAttributeDateTimeEditorViewModel : FeatureSchemeAttributeBaseDialogViewModel
    {
        public FeatureSchemeAttributeDateTimeEditorViewModel(IField field) : base(field)
        {
            TimeFormatViewModel = new TimeFormatViewModel();
        }

        public TimeFormatViewModel TimeFormatViewModel { get; set; }

        /// <summary>
        /// The new field's type and length come from the existing field: none or String gives
        /// String with length 32, Double gives Double with length 8, Date gives Date with length 8,
        /// and Float keeps the old length, e.g. a Float of length 12 stays 12; any other type
        /// returns false and changes nothing.
        /// </summary>
        public override bool Save()
        {
            int length = 32;
            alrinorFieldType fieldType = alrinorFieldType.alrinorFieldTypeString;

            if (m_featureField != null)
            {
                switch (m_featureField.Type)
                {
                    case alrinorFieldType.alrinorFieldTypeString:
                        break;
                    case alrinorFieldType.alrinorFieldTypeDouble:
                        length = 8;
                        fieldType = alrinorFieldType.alrinorFieldTypeDouble;
                        break;
                    case alrinorFieldType.alrinorFieldTypeDate:
                        length = 8;
                        fieldType = alrinorFieldType.alrinorFieldTypeDate;
                        break;
                    case alrinorFieldType.alrinorFieldTypeFloat:
                        length = m_featureField.Length;
                        fieldType = alrinorFieldType.alrinorFieldTypeFloat;
                        break;
                    default:
                        return false;
                }
            }

            // From here m_featureField is a fresh FieldClass; only the length, type and domain set
            // below are written to it, and no other property of the previous field is copied by
            // this code.
            m_featureField = new FieldClass();
            m_featureField.Length = length;
            m_featureField.Type = fieldType;
            // check if we need a new dateTime domain
            IDateTimeDomain dateTimeDomain = m_featureField.Domain != null && trycast<IDateTimeDomain>.obj(m_featureField.Domain) ? cast<IDateTimeDomain>.obj(m_featureField.Domain) : new DateTimeDomainClass();
            // The selected format's Value becomes the domain type, so SelectedFormat must be set;
            // a null here throws, and the Apply handler only logs it, leaving the dialog open.
            dateTimeDomain.Type = TimeFormatViewModel.SelectedFormat.Value;
            m_featureField.Domain = (global::ALRINOR.Zeno.GeoDatabase.IDomain)dateTimeDomain;
            return true;
        }

        public override void Load()
        {
            // Selects the DateFormats entry whose Value equals the stored domain type; First
            // throws when no entry matches, and InitFromBundle logs that and leaves the default
            // format selected.
            if (m_featureField.Domain != null && trycast<IDateTimeDomain>.obj(m_featureField.Domain))
            {
                TimeFormatViewModel.SelectedFormat = TimeFormatViewModel.DateFormats.First(item => item.Value == ((IDateTimeDomain)m_featureField.Domain).Type);
            }
        }
    }

    public class FeatureSchemeAttributeListEditorViewModel : FeatureSchemeAttributeBaseDialogViewModel
    {
        /// <summary>
        /// Backs IsMultiSelect, which Save turns into the multi-select or single-select list domain
        /// type.
        /// </summary>
        private bool m_isMultiSelect;
        private ListItemTextViewViewModel m_listDefaultValue;
        private ObservableCollection<ListItemTextViewViewModel> m_listItems;
        private object m_defaultValue;

        public FeatureSchemeAttributeListEditorViewModel(IField field) : base(field)
        {
            // init the list items
            m_listItems = new ObservableCollection<ListItemTextViewViewModel>();
            // Every add or remove in the collection re-raises DefaultListItems, so the
            // default-value dropdown tracks the edited rows.
            m_listItems.CollectionChanged += OnListItemsCollectionChanged;
            foreach (var item in m_listItems)
            {
                PropertyChangedListener(item);
            }
            // Starts the list with its single empty placeholder row, where the user types a new
            // entry.
            RefreshItems();
        }
        
        /// <summary>
        /// Default Values for the Dropdown without temp item
        /// </summary>
        public IEnumerable<ListItemTextViewViewModel> DefaultListItems
        {
            get
            {
                // Rows with text, plus the focused row even while it is still blank, become
                // choices; the unfocused trailing placeholder is left out, and the list is rebuilt
                // on every read.
                List<ListItemTextViewViewModel> items = m_listItems.Where(item => !string.IsNullOrWhiteSpace(item.Text) || item.IsFocused == true).ToList();
                // A leading entry with a null value stands for "no default".
                items.Insert(0, new ListItemTextViewViewModel(Strings.ListNoDefaultValue, null));
                return items;
            }
        }

        public bool IsMultiSelect
        {
            get { return m_isMultiSelect; }
            set
            {
                m_isMultiSelect = value;
                RaisePropertyChanged(() => IsMultiSelect);
            }
        }

        public virtual object DefaultValue
        {
            get { return m_defaultValue; }
            set
            {
                m_defaultValue = value;
                RaisePropertyChanged(() => DefaultValue);
            }
        }

        public ListItemTextViewViewModel ListDefaultValue
        {
            get { return m_listDefaultValue; }
            set
            {
                m_listDefaultValue = value;
                // Mirrors the chosen row's Value into DefaultValue, or null when nothing is
                // chosen; for a multi-select list Load puts the full stored string back
                // afterwards.
                DefaultValue = m_listDefaultValue == null ? (object)null : m_listDefaultValue.Value;
                RaisePropertyChanged(() => ListDefaultValue);
            }
        }

        public ObservableCollection<ListItemTextViewViewModel> ListItems
        {
            get { return m_listItems; }
            set
            {
                m_listItems = value;
                RaisePropertyChanged(() => ListItems);
            }
        }

        public override bool Save()
        {
            // check if a nonListDomain is set
            if (m_featureField != null && m_featureField.Type != alrinorFieldType.alrinorFieldTypeString)
                return false;

            m_featureField = new FieldClass();
            m_featureField.Type = alrinorFieldType.alrinorFieldTypeString;

            IListDomain listDomain = new ListDomainClass();
            m_featureField.Domain = (global::ALRINOR.Zeno.GeoDatabase.IDomain)listDomain;

            // Rows with blank text, including the trailing placeholder, are skipped, and each
            // remaining row's text is stored as both the item value and its description.
            listDomain.Type = IsMultiSelect ? alrinorListDomainType.alrinorListDomainMultiSelect : alrinorListDomainType.alrinorListDomainSingleSelect;
            foreach (var item in m_listItems)
            {
                if (string.IsNullOrWhiteSpace(item.Text))
                    continue;
                listDomain.AddItem(item.Text, item.Text);
            }
            m_featureField.Domain = (global::ALRINOR.Zeno.GeoDatabase.IDomain)listDomain;
            // The default is stored as held, a single value or a ';'-joined string for
            // multi-select.
            m_featureField.DefaultValue = DefaultValue;

            return true;
        }

        public override void Load()
        {
            // The raw stored default is read first, because selecting ListDefaultValue below
            // overwrites DefaultValue.
            DefaultValue = m_featureField.DefaultValue;

            if (m_featureField.Domain != null && trycast<IListDomain>.obj(m_featureField.Domain))
            {
                IListDomain listDomain = (IListDomain)m_featureField.Domain;
                for (int i = 0; i < listDomain.NumFields; i++)
                {
                    object val;
                    string desc;
                    // Each stored item becomes a row whose text is the description and whose value
                    // is the stored value as a string; val must be non-null for ToString.
                    listDomain.GetItem(i, out val, out desc);
                    var loadedItem = new ListItemTextViewViewModel(desc, val.ToString());
                    PropertyChangedListener(loadedItem);
                    ListItems.Add(loadedItem);
                }

                // refresh items will add the ending empty item
                RefreshItems();

                IsMultiSelect = listDomain.Type == alrinorListDomainType.alrinorListDomainMultiSelect;

                // get the offered Values
                string[] items = DefaultValue != null ? ((string)DefaultValue).Split(';') : null;
                if (items != null && ListItems != null)
                {
                    // Setting ListDefaultValue replaces DefaultValue with one row's value, e.g.
                    // "A"; for multi-select the saved "A;C" is restored, while single-select keeps
                    // "A".
                    object storedDefault = DefaultValue;
                    ListDefaultValue = ListItems.FirstOrDefault(item => items.Contains(item.Value));
                    if (IsMultiSelect)
                        DefaultValue = storedDefault;
                }
            }
        }

        /// <summary>
        /// Each row gets its own subscription, so rows added by Load and RefreshItems must all pass
        /// through here to take part in focus and text handling.
        /// </summary>
        private void PropertyChangedListener(ListItemTextViewViewModel vm)
        {
            vm.PropertyChanged += (sender, args) =>
            {
                switch (args.PropertyName)
                {
                    case nameof(ListItemTextViewViewModel.IsFocused):
                        // Focusing a row, typically the placeholder, triggers a refresh that drops
                        // other blank rows and appends a new placeholder below it, so there is
                        // always an empty row to type into.
                        if (vm.IsFocused)
                        {
                            RefreshItems();
                        }
                        break;
                    case nameof(ListItemTextViewViewModel.Text):
                        // the text contains the key and the value, so update the value
                        vm.Value = vm.Text;
                        break;
                }
            };
        }

        private void RefreshItems()
        {
            // remove unused ones
            foreach (var item in m_listItems.Where(item => string.IsNullOrWhiteSpace(item.Text) && item.IsFocused == false).ToArray())
            {
                m_listItems.Remove(item);
            }

            // add a new temp one at the end
            var vm = new ListItemTextViewViewModel("", "");
            PropertyChangedListener(vm);
            m_listItems.Add(vm);
        }

        private void OnListItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            RaisePropertyChanged(() => DefaultListItems);
        }
    }

    public class FeatureSchemeAttributeNumberEditorViewModel : FeatureSchemeAttributeBaseDialogViewModel
    {
        private ICommand m_changeDecimalPlaces;
        private string m_decimalPlacesText;
        private double? m_maxValue;
        private ValidationMessageViewModel m_minMaxValidationViewModel;
        private double? m_minValue;
        private int m_numberOfDecimals;
        private ZenoVisibility m_decimalControlVisibility;
        private object m_defaultValue;

        public FeatureSchemeAttributeNumberEditorViewModel(IField field) : base(field)
        {
            MinMaxValidationViewModel = new ValidationMessageViewModel();
            MinMaxValidationViewModel.Message = Strings.ValidationMinBiggerThanMax;

            ChangeDecimalPlaces = new MvxCommand<int>((int o) =>
            {
                try
                {
                    // The step is applied first and undone if the result leaves the range 0 to 8,
                    // e.g. 8 plus 1 gives 9 and falls back to 8; in that case NumberOfDecimals
                    // raises change notification twice.
                    NumberOfDecimals += o;

                    if (NumberOfDecimals > 8 || NumberOfDecimals < 0)
                        NumberOfDecimals -= o;
                }
                catch (Exception e)
                {
                    log.Error(e);
                }

            });

            INumericDomain numericDomain = field != null ? (INumericDomain)field.Domain : null;
            // Without a field or a domain, three decimals are preselected.
            NumberOfDecimals = numericDomain != null ? numericDomain.NumberOfDecimals : 3;
        }

        public ICommand ChangeDecimalPlaces
        {
            get { return m_changeDecimalPlaces; }
            set
            {
                m_changeDecimalPlaces = value;
                RaisePropertyChanged(() => ChangeDecimalPlaces);
            }
        }

        public ZenoVisibility DecimalControlVisibility
        {
            get { return m_decimalControlVisibility; }
            set
            {
                m_decimalControlVisibility = value;
                RaisePropertyChanged(() => DecimalControlVisibility);
            }
        }

        public object DefaultValue
        {
            get { return m_defaultValue; }
            set
            {
                m_defaultValue = value is double || !string.IsNullOrWhiteSpace(value as string) ? (double?)Convert.ToDouble(value) : null;
                RaisePropertyChanged(() => DefaultValue);
            }
        }

        public double? MaxValue
        {
            get { return m_maxValue; }
            set
            {
                // The value is stored before it is checked; an invalid pair shows the validation
                // message and skips change notification, but the stored value remains.
                m_maxValue = value;
                if (!Validate(MinValue, value))
                    return;
                RaisePropertyChanged(() => MaxValue);
            }
        }

        public ValidationMessageViewModel MinMaxValidationViewModel
        {
            get { return m_minMaxValidationViewModel; }
            set
            {
                m_minMaxValidationViewModel = value;
                RaisePropertyChanged(() => MinMaxValidationViewModel);
            }
        }

        public double? MinValue
        {
            get { return m_minValue; }
            set
            {
                // Same order as MaxValue: stored first, then checked against the current MaxValue.
                m_minValue = value;
                if (!Validate(value, MaxValue))
                    return;
                RaisePropertyChanged(() => MinValue);
            }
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

        public override bool Save()
        {
            // Saving is refused while the validation message would be shown, i.e. while min is
            // greater than or equal to max.
            if (!Validate(MinValue, MaxValue))
                return false;

            // check if the current type is text, than we can not convert it
            if (m_featureField != null && (m_featureField.Type < alrinorFieldType.alrinorFieldTypeShort || m_featureField.Type > alrinorFieldType.alrinorFieldTypeDouble))
            {
                return false;
            }

            // A new attribute defaults to Double; an existing numeric field keeps its type.
            alrinorFieldType fieldTypeChoice = m_featureField != null ? m_featureField.Type : alrinorFieldType.alrinorFieldTypeDouble;

            m_featureField = new FieldClass();
            m_featureField.Type = fieldTypeChoice;

            INumericDomain numericDomain = new NumericDomainClass();
            // Only Float and Double keep the chosen decimal places; Short and Integer fields get 0
            // whatever the selector shows.
            numericDomain.NumberOfDecimals = fieldTypeChoice == alrinorFieldType.alrinorFieldTypeFloat || fieldTypeChoice == alrinorFieldType.alrinorFieldTypeDouble ? NumberOfDecimals : 0;
            numericDomain.MinValue = MinValue;
            numericDomain.MaxValue = MaxValue;

            m_featureField.Domain = (global::ALRINOR.Zeno.GeoDatabase.IDomain)numericDomain;
            m_featureField.DefaultValue = DefaultValue;

            return true;
        }

        public override void Load()
        {
            if (m_featureField.Domain != null && trycast<INumericDomain>.obj(m_featureField.Domain))
            {
                INumericDomain domain = (INumericDomain)(m_featureField.Domain);
                // Min is assigned before max, so each setter validates against the other side's
                // value at that moment.
                MinValue = (double?)domain.MinValue;
                MaxValue = (double?)domain.MaxValue;
                NumberOfDecimals = domain.NumberOfDecimals;
            }

            // The stored default is unboxed as double? and then passed through the DefaultValue
            // setter.
            DefaultValue = (double?)m_featureField.DefaultValue;

            // hide the decimalplaces selector if this is not float
            DecimalControlVisibility = m_featureField.Type == alrinorFieldType.alrinorFieldTypeShort || m_featureField.Type == alrinorFieldType.alrinorFieldTypeShort || m_featureField.Type == alrinorFieldType.alrinorFieldTypeInteger ? ZenoVisibility.Gone : ZenoVisibility.Visible;
        }

        /// <summary>
        /// Decides whether a min/max pair is acceptable and, as a side effect, shows or hides the
        /// min/max validation message; any exception is logged and counts as invalid.
        /// </summary>
        private bool Validate(double? min, double? max)
        {
            try
            {
                // if no min and max is set nothing has to be validated
                if (!min.HasValue && !max.HasValue)
                    return true;

                // Lifted comparison: with only one bound set, min >= max is false, so the pair is
                // valid; e.g. min 5 with max null is valid, while min 5 with max 5 is invalid and
                // shows the message.
                bool isValid = !(min >= max);
                m_minMaxValidationViewModel.Visibility = isValid ? ZenoVisibility.Gone : ZenoVisibility.Visible;
                return isValid;
            }
            catch (Exception e)
            {
                log.Debug("error while validating:" + e.Message, e);
            }
            return false;
        }
    }

    public class FeatureSchemeAttributeImageEditorViewModel : FeatureSchemeAttributeBaseDialogViewModel
    {

        public FeatureSchemeAttributeImageEditorViewModel(IField field) : base(field)
        {

        }

        public override bool Save()
        {
            // An image attribute can only be a new field or an existing String field; any other
            // type returns false.
            if (m_featureField != null && m_featureField.Type != alrinorFieldType.alrinorFieldTypeString)
                return false;

            m_featureField = new FieldClass();
            m_featureField.Type = alrinorFieldType.alrinorFieldTypeString;

            IContentDomain listDomain = m_featureField.Domain != null && trycast<IContentDomain>.obj(m_featureField.Domain) ? (IContentDomain)m_featureField.Domain : new ContentDomainClass();
            // The field is stored as a String whose content domain is typed as image; there is no
            // further state in this editor.
            listDomain.Type = alrinorContentDomainType.alrinorContentTypeImage;
            m_featureField.Domain = (global::ALRINOR.Zeno.GeoDatabase.IDomain)listDomain;

            return true;
        }

        public override void Load()
        {
        }
    }

    public class FeatureSchemeAttributeTextEditorViewModel : FeatureSchemeAttributeBaseDialogViewModel
    {
        private ObservableCollection<ListItemTextViewViewModel> m_items;
        private object m_defaultValue;

        public FeatureSchemeAttributeTextEditorViewModel(IField field) : base(field)
        {

        }

        public ObservableCollection<ListItemTextViewViewModel> Items
        {
            get { return m_items; }
            set
            {
                m_items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        public object DefaultValue
        {
            get { return m_defaultValue; }
            set
            {
                m_defaultValue = value;
                RaisePropertyChanged(() => DefaultValue);
            }
        }

        public override bool Save()
        {
            // check if a nonListDomain is set
            if (m_featureField != null && m_featureField.Type != alrinorFieldType.alrinorFieldTypeString)
                return false;
            
            m_featureField = new FieldClass();
            m_featureField.Type = alrinorFieldType.alrinorFieldTypeString;
            // The result is a String field with no domain, carrying only the default text as
            // entered.
            m_featureField.Domain = null;
            m_featureField.DefaultValue = m_defaultValue;

            return true;
        }

        public override void Load()
        {
            DefaultValue = m_featureField.DefaultValue;
        }
    }
}
