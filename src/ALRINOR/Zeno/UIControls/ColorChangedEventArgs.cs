using System;

namespace ALRINOR.Zeno.UIControls
{
    /// <summary>
    /// Carries the colour of a colour change or of a panel click.
    /// </summary>
    public class ColorChangedEventArgs : EventArgs
    {
        public Android.Graphics.Color Color { get; set; }
    }
}
