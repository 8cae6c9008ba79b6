/*
 * Builds the preview adorners shown while dragging: a colour swatch for dragged colours, a
 * labelled box for dropped files, and a filled cursor control or translucent circle for a single
 * RGB value. Each result wraps a newly made element in a DragAdorner attached to the given view
 * content. Brushes for RGB values come from the colour-to-brush converter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;
using WelroLio.UI.Converters;
using WelroLio.UI.Controls;

namespace WelroLio.UI.DnD
{
    [InjectedSingleton]
    public class DragAdornerGenerator : IDragAdornerGenerator
    {
        /// <summary>
        /// Fixed swatch size for colour drags; it is also used as RenderSize, so the adorner's
        /// centre comes out at (40, 60).
        /// </summary>
        private const double ColorAdornerWidth = 80.0;
        private const double ColorAdornerHeight = 120.0;

        private readonly IFileUtility _fileUtility;
        private readonly IColorToBrushConverter _colorToBrushConverter;

        public DragAdornerGenerator(IFileUtility fileUtility, IColorToBrushConverter colorToBrushConverter)
        {
            _fileUtility = fileUtility;
            _colorToBrushConverter = colorToBrushConverter;
        }

        #region IDragAdornerGenerator
        public DragAdorner<ColorControl> CreateColorDragAdorner(FrameworkElement viewContent, ColorDragData colorDragData)
        {
            IColor previewColor = GetDragPreviewColor(colorDragData.DraggedColors);
            DragAdorner<ColorControl> result = CreateColorDragAdorner(viewContent, previewColor);
            return result;
        }

        /// <summary>
        /// Picks the first colour that has values, else falls back to the first entry; e.g. [empty,
        /// red, blue] gives red. The list must hold at least one colour.
        /// </summary>
        private static IColor GetDragPreviewColor(System.Collections.Generic.IList<IColor> draggedColors)
        {
            IColor result = null;
            foreach (IColor color in draggedColors)
            {
                if (color.HasColorValues)
                {
                    result = color;
                    break;
                }
            }

            return result ?? draggedColors[0];
        }

        private static DragAdorner<ColorControl> CreateColorDragAdorner(UIElement parentWindow, IColor previewColor)
        {
            // RenderSize is set alongside Width and Height because DragAdorner reads RenderSize to
            // compute its centre before any layout has run.
            ColorControl colorControl =
                new ColorControl()
                {
                    DataContext = previewColor,
                    Height = ColorAdornerHeight,
                    RenderSize = new Size(ColorAdornerWidth, ColorAdornerHeight),
                    Width = ColorAdornerWidth
                };
            DragAdorner<ColorControl> result = new DragAdorner<ColorControl>(parentWindow, colorControl);
            return result;
        }

        /// <summary>
        /// Only the first path is shown, reduced to a directory or file name and cut with an
        /// ellipsis past 200 wide; fileNames must not be empty, which DragEventManager checks
        /// before calling.
        /// </summary>
        public DragAdorner<Border> CreateFileDragAdorner(FrameworkElement viewContent, string[] fileNames)
        {
            Border border =
                new Border()
                {
                    Background = Brushes.White,
                    BorderBrush = Brushes.Black,
                    BorderThickness = new Thickness(1.0),
                    MaxWidth = 200.0,
                    Padding = new Thickness(5.0, 2.0, 5.0, 2.0)
                };
            TextBlock textBlock =
                new TextBlock()
                {
                    FontWeight = FontWeights.Bold,
                    Foreground = Brushes.DarkGray,
                    Text = _fileUtility.GetDirOrFileName(fileNames[0]),
                    TextTrimming = TextTrimming.CharacterEllipsis
                };
            border.Child = textBlock;
            DragAdorner<Border> result = new DragAdorner<Border>(viewContent, border);
            return result;
        }

        public DragAdorner<ColorCursorControl> CreateImageColorExtractHoverAdorner(FrameworkElement viewContent, IColorValueRgb colorValueRgb)
        {
            System.Windows.Media.SolidColorBrush brush = _colorToBrushConverter.GenerateDrawBrush(colorValueRgb);
            ColorCursorControl colorCursorControl = new ColorCursorControl() { CursorFill = brush };
            // The hover cursor outlives a drag: cleanup skips it, so whoever creates it must
            // remove it.
            DragAdorner<ColorCursorControl> result = new DragAdorner<ColorCursorControl>(viewContent, colorCursorControl) { IsOnlyRemovedManually = true };
            return result;
        }

        /// <summary>
        /// A 50 by 50 circle at half opacity with a white outline, filled with the dragged RGB
        /// value.
        /// </summary>
        public DragAdorner<Ellipse> CreateImageColorExtractDragAdorner(FrameworkElement viewContent, IColorValueRgb colorValueRgb)
        {
            System.Windows.Media.SolidColorBrush brush = _colorToBrushConverter.GenerateDrawBrush(colorValueRgb);
            Ellipse ellipse = new Ellipse() { Fill = brush, Height = 50.0, Opacity = 0.5, Stroke = Brushes.White, StrokeThickness = 1.0, Width = 50.0 };
            DragAdorner<Ellipse> result = new DragAdorner<Ellipse>(viewContent, ellipse);
            return result;
        }
        #endregion
    }
}
