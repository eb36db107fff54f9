/*
 * Delegate signature for handlers that receive a color change as ColorChangedEventArgs.
 */
namespace ALRINOR.Zeno.UIControls
{
    public delegate void ColorChangedEventHandler(object sender, ColorChangedEventArgs e);
}
