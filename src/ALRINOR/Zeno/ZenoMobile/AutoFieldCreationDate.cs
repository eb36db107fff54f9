/*
 * Edits an auto date field stamped on object creation: a TimeFormatViewModel loaded from the given
 * field holds the date format, and Save writes the creation event and that format into the base
 * class's field.
 */
using ALRINOR.Zeno.GeoDatabase;
using MvvmCross.Core.ViewModels;
using System;

namespace ALRINOR.Zeno.ZenoMobile
{
    /// <summary>
    /// Auto field stamped with the date when an object is created, plus the chosen date format.
    /// </summary>
    public class AutoFieldCreationDate : AutoFieldViewModelBase<AutoDateFieldClass>
    {
        public AutoFieldCreationDate(IField field)
            : base(field)
        {
            TimeFormatViewModel = new TimeFormatViewModel();
            TimeFormatViewModel.Load(field);
        }

        public TimeFormatViewModel TimeFormatViewModel { get; set; }

        public override AutoFieldUiType Type
        {
            get { return AutoFieldUiType.CreationDate; }
        }

        /// <summary>
        /// Field.Domain must be an IDateTimeDomain, or the cast in the body throws.
        /// </summary>
        public override IField Save()
        {
            ((IAutoDateField)AutoField).EventType = alrinorObjectModificationEvent.alrinorOnObjectCreated;
            ((IDateTimeDomain)Field.Domain).Type = TimeFormatViewModel.SelectedFormat.Value;
            return Field;
        }
    }
}
