/*
 * Exposes the IColorPainter to use, as a read-only property.
 */
namespace WelroLio.UI.Controls
{
    public interface IColorPainterSelector
    {
        IColorPainter ColorPainter { get; }
    }
}
