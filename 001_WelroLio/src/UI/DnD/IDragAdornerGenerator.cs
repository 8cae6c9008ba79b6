/*
 * Builds typed drag adorners over a view's content. It uses a color control for dragged palette
 * colors, a border for dragged files, and a cursor control or an ellipse for colors picked from an
 * image while hovering or dragging.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using WelroLio.Core.ColorObjects;
using WelroLio.UI.Controls;

namespace WelroLio.UI.DnD
{
    public interface IDragAdornerGenerator
    {
        DragAdorner<ColorControl> CreateColorDragAdorner(FrameworkElement viewContent, ColorDragData colorDragData);
        DragAdorner<Border> CreateFileDragAdorner(FrameworkElement viewContent, string[] fileNames);
        DragAdorner<ColorCursorControl> CreateImageColorExtractHoverAdorner(FrameworkElement viewContent, IColorValueRgb colorValueRgb);
        DragAdorner<Ellipse> CreateImageColorExtractDragAdorner(FrameworkElement viewContent, IColorValueRgb colorValueRgb);
    }
}
