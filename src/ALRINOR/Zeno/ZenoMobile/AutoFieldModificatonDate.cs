/*
 * Reuses the creation-date editor for a modification-date field. Save first runs the inherited
 * save and only then sets the event type to on-object-changed, so that value wins over anything
 * base.Save wrote.
 */
using ALRINOR.Zeno.GeoDatabase;
using MvvmCross.Core.ViewModels;
using System;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class AutoFieldModificatonDate : AutoFieldCreationDate
    {
        public AutoFieldModificatonDate(IField field)
            : base(field)
        {
        }

        public override AutoFieldUiType Type
        {
            get { return AutoFieldUiType.ModificationDate; }
        }

        public override IField Save()
        {
            base.Save();
            ((IAutoDateField)AutoField).EventType = alrinorObjectModificationEvent.alrinorOnObjectChanged;
            return Field;
        }
    }
}
