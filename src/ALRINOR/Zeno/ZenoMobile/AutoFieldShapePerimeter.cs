/*
 * Reuses the shape-length editor, with its linear unit picker and its Save, for a perimeter field;
 * only the reported Type differs.
 */
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.SpatialReferences;
using MvvmCross.Core.ViewModels;
using System;

namespace ALRINOR.Zeno.ZenoMobile
{
    public class AutoFieldShapePerimeter : AutoFieldShapeLength
    {
        public AutoFieldShapePerimeter(IField field)
            : base(field)
        {
        }
        
        public override AutoFieldUiType Type
        {
            get { return AutoFieldUiType.ShapePerimeter; }
        }
    }
}
