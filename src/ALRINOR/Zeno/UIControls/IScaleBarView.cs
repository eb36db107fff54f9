/*
 * Defines meters-or-feet units and a scale bar view that takes a meters-per-pixel ratio.
 */
using System;

namespace ALRINOR.Zeno.UIControls
{
    public enum Units
    {
        Meters,
        Feets        
    }
    

    public interface IScaleBarView
    {        
        Units Unit { get; set; }   
        
        void SetMeterPerPixel(Double dMeterPerPixel);
    }
}
