/*
 * Wraps an auto-number field for the auto field editor; it has no settings to edit, so Save hands
 * back the base class's field unchanged.
 */
using ALRINOR.Zeno.GeoDatabase;
using MvvmCross.Core.ViewModels;
using System;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class AutoFieldAutoNumber : AutoFieldViewModelBase<AutoNumberFieldClass>
    {
        public AutoFieldAutoNumber(IField field)
            : base(field)
        {
        }

        public override AutoFieldUiType Type
        {
            get { return AutoFieldUiType.AutoNumber; }
        }

        public override IField Save()
        {
            //doesn't do anything, this field has no UI
            return Field;
        }
    }
}
