/*
 * Forms the base view model for editing one column of a row. The protected constructor stores the
 * field, row and column index, then calls the subclass's Init hook, then calls LoadValues, which
 * reads the cell through the abstract Value property and sets Name and IsEditable. Subclasses hold
 * the typed value and mark the attribute dirty whenever it changes. Store writes Value back to the
 * row, but only when the value is dirty, editable and valid. The parameterless constructor skips
 * Init and LoadValues and leaves Field null.
 */
using log4net;
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows.Input;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Framework;
using MvvmCross.Core.ViewModels;
using ALRINOR.Zeno;

namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// FieldType reads Field.Type directly, so it throws on an instance built with the
    /// parameterless constructor.
    /// </summary>
    public abstract class AttributeViewModel : MvxViewModel
    {
        protected static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        private string m_name;
        private bool m_isValid;
        private bool m_isEditable;
        private string m_dataType;
        private ICommand m_editCommand;
        protected bool m_bDirty;

        protected IRow m_featureRow;
        protected int m_columnIndex;

        protected AttributeViewModel()
        {
            // Validators exists before Init runs, so subclasses can add to it there.
            Validators = new ObservableCollection<IValidator>();
        }

        protected AttributeViewModel(IField field, IRow feature, int columnIndex)
            : this()
        {
            // The default edit command only logs a debug message.
            EditCommand = new MvxCommand(() =>
                {
                    log.Debug("click edit");
                });

            Field = field;
            m_featureRow = feature;
            m_columnIndex = columnIndex;

            // Init runs before LoadValues, so validators and other subclass state are ready when
            // the Value setter triggers validation.
            Init();

            LoadValues();
        }

        protected virtual void Init()
        { }

        protected abstract object Value { get; set; }

        protected void LoadValues()
        {
            try
            {
                if (m_featureRow != null)
                {
                    // Reading and metadata loading are wrapped separately, so a failed read still
                    // lets Name and IsEditable be set.
                    Value = m_featureRow.GetValue(m_columnIndex);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            try
            {
                if (Field != null)
                {
                    // The alias is preferred, and the raw field name is used when the alias is
                    // null.
                    Name = Field.AliasName ?? Field.Name;
                    IsEditable = Field.IsEditable();
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            // Subclass setters mark the value dirty while it is being loaded, so the flag is
            // cleared afterwards; only later user edits count as changes.
            m_bDirty = false;
        }

        public string Name
        {
            get { return m_name; }
            set
            {
                m_name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public string DataType
        {
            get { return m_dataType; }
            set
            {
                m_dataType = value;
                RaisePropertyChanged(() => DataType);
            }
        }

        public IField Field { get; private set; }

        public alrinorFieldType FieldType
        {
            get
            {
                return Field.Type;
            }
        }

        public bool IsValid
        {
            get { return m_isValid; }
            set
            {
                m_isValid = value;
                RaisePropertyChanged(() => IsValid);
            }
        }

        public bool IsDirty()
        {
            return m_bDirty;
        }

        public bool IsEditable
        {
            get { return m_isEditable; }
            set
            {
                m_isEditable = value;
                RaisePropertyChanged(() => IsEditable);
            }
        }

        public ICommand EditCommand
        {
            get { return m_editCommand; }
            set
            {
                m_editCommand = value;
                RaisePropertyChanged(() => EditCommand);
            }
        }

        protected ObservableCollection<IValidator> m_validators;
        public ObservableCollection<IValidator> Validators
        {
            get { return m_validators; }
            set
            {
                m_validators = value;
                RaisePropertyChanged(() => Validators);
            }
        }

        public bool Store()
        {
            // Returns true with nothing written when there is no edit or the field cannot be
            // edited.
            if (!(m_bDirty && IsEditable)) return true;

            if (Validate())
            {
                try
                {
                    // Value is read again here, so a subclass can convert it into the storage unit
                    // and type at write time.
                    m_featureRow.SetValue(m_columnIndex, Value);
                    return true;
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }

            // Reached when validation fails or the write throws; re-raising IsValid makes the view
            // refresh its error state.
            RaisePropertyChanged(() => IsValid);

            return false;
        }

        public virtual bool Validate()
        {
            // The base assumes every value is valid and records that in IsValid.
            return IsValid = true;
        }

        public virtual object ConvertToValue(string input)
        {
            // The base returns the text unchanged; subclasses parse it into their own type.
            return input;
        }
    }
}
