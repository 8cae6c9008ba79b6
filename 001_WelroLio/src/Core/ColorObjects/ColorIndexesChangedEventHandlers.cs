/*
 * Delegate types for the ColorIndexesRemoved and ColorIndexesAdded events of IColorList, each
 * carrying its own event args type.
 */
namespace WelroLio.Core.ColorObjects
{
    public delegate void ColorIndexesRemovedEventHandler(object sender, ColorIndexesRemovedEventArgs e);
    public delegate void ColorIndexesAddedEventHandler(object sender, ColorIndexesAddedEventArgs e);
}
