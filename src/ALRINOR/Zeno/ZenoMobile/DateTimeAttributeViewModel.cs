/*
 * Edits one date/time attribute through two picker dialogs. The constructor wires a date picker
 * and a time picker whose shared close handler joins the picked day with the picked time of day
 * into Date. It also reads the field's date-time domain to decide which pickers show and which
 * preview format applies. Every Date assignment, whether from a dialog or from the Value setter
 * converting a string, number or DateTime, marks the attribute dirty and re-runs validation, which
 * posts the first failing validator's message.
 */
using ALRINOR.Zeno.AppCore;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.UIControls;
using MvvmCross.Core.ViewModels;
using System;
using System.Linq;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class DateTimeAttributeViewModel : AttributeViewModel
    {
        public DateTime? Date
        {
            get => m_date;
            set
            {
                m_bDirty = true;
                m_date = value;
                Validate();
                RaisePropertyChanged(() => Date);
            }
        }

        public string HintText
        {
            // The required-value hint shows only while no date is set on a required field;
            // otherwise the text is empty.
            get => Date == null && Field.IsRequired()
                ? Strings.RequiredValueHintText
                : "";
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

        public System.Windows.Input.ICommand TakeDate
        {
            get => m_takeDate;
            set
            {
                m_takeDate = value;
                RaisePropertyChanged(() => TakeDate);
            }
        }

        public System.Windows.Input.ICommand TakeTime
        {
            get => m_takeTime;
            set
            {
                m_takeTime = value;
                RaisePropertyChanged(() => TakeTime);
            }
        }

        public ZenoVisibility TimeVisibility
        {
            get => m_timeVisibility;
            set
            {
                m_timeVisibility = value;
                RaisePropertyChanged(() => TimeVisibility);
            }
        }

        public ZenoVisibility DateVisibility
        {
            get => m_dateVisibility;
            set
            {
                m_dateVisibility = value;
                RaisePropertyChanged(() => DateVisibility);
            }
        }

        public string PreviewDateFormat
        {
            get => m_previewDateFormat;
            set
            {
                m_previewDateFormat = value;
                RaisePropertyChanged(() => PreviewDateFormat);
            }
        }

        private readonly DatePickerDialogViewModel m_datePickerDialogViewModel;
        private readonly TimePickerDialogViewModel m_timePickerDialogViewModel;

        public DateTimeAttributeViewModel()
        {
        }

        public DateTimeAttributeViewModel(IField field, IRow feature, int columnIndex) : base(field, feature, columnIndex)
        {
            m_datePickerDialogViewModel = new DatePickerDialogViewModel();
            m_timePickerDialogViewModel = new TimePickerDialogViewModel();
            // Both dialogs report to the same handler, so an OK from either one rebuilds Date from
            // both dialogs' current values.
            m_datePickerDialogViewModel.OnClosed += DateDialogOnClosed;
            m_timePickerDialogViewModel.OnClosed += DateDialogOnClosed;
            // Each command seeds the dialogs before showing its own dialog; any exception is
            // logged rather than passed to the UI.
            TakeDate = new MvxCommand(() =>
            {
                try
                {
                    SetDateValuesToViewModels();
                    MvxExtensions.ShowDialogViewModel(null, m_datePickerDialogViewModel);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            });
            TakeTime = new MvxCommand(() =>
            {
                try
                {
                    SetDateValuesToViewModels();
                    MvxExtensions.ShowDialogViewModel(null, m_timePickerDialogViewModel);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            });
            // Visibility and preview format are set only for date-time domains; for any other
            // domain, or none, they keep their defaults and PreviewDateFormat stays null.
            if(field.Domain != null && ((ComObjectRoot)field.Domain).TryCast<IDateTimeDomain>())
            {
                var dateTimeDomain = (IDateTimeDomain)field.Domain;
                // Both pickers start Visible and the domain type then switches one or both to
                // Invisible; a type not listed leaves both Visible with no preview format.
                DateVisibility = TimeVisibility = ZenoVisibility.Visible;
                switch (dateTimeDomain.Type)
                {
                    case alrinorDateDomainType.alrinorDateDomain:
                        DateVisibility = ZenoVisibility.Invisible;
                        // Composite format for the preview: "d" is the culture's short date, "t"
                        // below is the short time, and "g" is the short date followed by the short
                        // time.
                        PreviewDateFormat = "{0:d}";
                        break;
                    case alrinorDateDomainType.alrinorTimeDomain:
                        TimeVisibility = ZenoVisibility.Invisible;
                        PreviewDateFormat = "{0:t}";
                        break;
                    case alrinorDateDomainType.alrinorDateTimeDomain:
                        DateVisibility = TimeVisibility = ZenoVisibility.Invisible;
                        PreviewDateFormat = "{0:g}";
                        break;
                }
                // A non-editable field hides both pickers with Gone, overriding whatever the
                // switch chose.
                if(!field.IsEditable())
                {
                    TimeVisibility = DateVisibility = ZenoVisibility.Gone;
                }
            }
        }

        protected override void Init()
        {
            Validators.Add(new AttributeValidator(Field));
        }

        private void DateDialogOnClosed(DialogViewResult result)
        {
            if (result == DialogViewResult.OK)
            {
                // Date.Date strips any time from the date dialog, so a day at midnight plus a
                // TimeSpan of 14:30 from the time dialog gives that day at 14:30.
                var date = m_datePickerDialogViewModel.Date.Date;
                Date = date.Add(m_timePickerDialogViewModel.Time);
            }
        }

        private bool m_initialized = false;

        private void SetDateValuesToViewModels()
        {
            // Seeds only once; later openings reuse what the dialogs already hold, so a Date
            // assigned afterwards is not copied into them.
            if (m_initialized)
                return;
            m_initialized = true;
            // Without a value, both dialogs start at the current local day and time.
            var date = Date ?? DateTime.Now;
            var time = Date ?? DateTime.Now;
            m_datePickerDialogViewModel.Date = date.Date;
            m_timePickerDialogViewModel.Time = time.TimeOfDay;
        }

        public override bool Validate()
        {
            // Auto fields always pass without running any validator.
            if (trycast<IAutoField>.obj(Field))
                return IsValid = true;
            // All returns at the first validator that fails, so the message left behind is that
            // validator's; success clears it.
            IsValid = Validators.All(item =>
            {
                if (item.Validate(Date))
                    return true;
                ValidationMessage = item.Message;
                return false;
            });
            if (IsValid)
                ValidationMessage = null;
            return IsValid;
        }

        protected override object Value
        {
            // A null Date gives an empty string here; otherwise the date is formatted with the
            // current culture's default pattern.
            get => Date.ToString();
            set
            {
                // Strings are parsed only when the field domain casts to IDateTimeDomain; for
                // another domain a string leaves Date untouched.
                if (value != null && value.GetType() == typeof(string))
                {
                    if (cast<IDateTimeDomain>.obj(Field.Domain) != null)
                    {
                        DateTime? date = null;
                        try
                        {
                            // A string that DateTime.Parse rejects is logged and clears Date to
                            // null.
                            date = DateTime.Parse((string)value);
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex);
                        }
                        Date = date;
                    }
                }
                else
                {
                    // Doubles and floats are read as OLE Automation dates, whose whole part counts
                    // days and whose fraction is the time of day, so a fraction of .5 gives noon;
                    // null and every other non-DateTime value become null through the as cast.
                    if (value is double || value is float)
                    {
                        Date = DateTime.FromOADate(Convert.ToDouble(value));
                    }
                    else
                        Date = value as DateTime?;
                }
            }
        }

        private DateTime? m_date;
        private ZenoVisibility m_dateVisibility;
        private System.Windows.Input.ICommand m_takeDate;
        private System.Windows.Input.ICommand m_takeTime;

        private ZenoVisibility m_timeVisibility;
        private string m_previewDateFormat;
        private string m_validationMessage;
    }
}
