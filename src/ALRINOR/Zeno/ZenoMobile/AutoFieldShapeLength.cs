/*
 * Edits a shape-length auto field, whose only setting is its unit. The constructor builds a linear
 * unit picker loaded from the field, and Save stores the selected unit as the field's Unit; the
 * perimeter editor derives from this class and keeps both.
 */
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.SpatialReferences;
using MvvmCross.Core.ViewModels;
using System;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class AutoFieldShapeLength : AutoFieldViewModelBase<AutoShapeLengthFieldClass>
    {
        public AutoFieldShapeLength(IField field)
            : base(field)
        {
            UnitTypeViewModel = new UnitSelectionViewModel(UnitSelectionViewModel.UnitType.Linear);
            UnitTypeViewModel.Load(Field);
        }

        public UnitSelectionViewModel UnitTypeViewModel { get; set; }
        
        public override AutoFieldUiType Type
        {
            get { return AutoFieldUiType.ShapeLength; }
        }

        public override IField Save()
        {
            Field.Unit = AppUtilities.GetScalarReferenceByType(new ScalarReferenceFactoryClass(), UnitTypeViewModel.SelectedUnit);
            return Field;
        }
    }
}
