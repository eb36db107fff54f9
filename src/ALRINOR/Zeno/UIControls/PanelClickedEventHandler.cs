/*
 * Delegate for panel click handlers, which receive their data as ColorChangedEventArgs.
 */
namespace ALRINOR.Zeno.UIControls
{
    public delegate void PanelClickedEventHandler(object sender, ColorChangedEventArgs e);
}
