/*
 * Declares drawing calls for colors on a WPF DrawingContext: a single swatch with number,
 * selection and gamut-warning options, a print layout at given offsets and sizes, a grid cell with
 * drop bars, a prompt to add colors, and a tooltip Border. Color here means the app's own color
 * type. The alias is needed because the imported System.Windows.Media namespace also defines a
 * Color.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WelroLio.Core.ColorObjects;
using Color = WelroLio.Core.ColorObjects.Color;

namespace WelroLio.UI.Controls
{
    public interface IColorPainter
    {
        void DrawColor(DrawingContext drawingContext, Color color, SolidColorBrush fillBrush, SolidColorBrush bridgeToBrush,
            bool drawColorNumber, int colorNumber, double cornerRadius, bool drawSelectionBorder, bool areDisplayGamutWarningsVisible, bool areBridgeGamutWarningsVisible,
            bool isOriginalDisplayGamutWarningVisible);
        void DrawColorForPrinting(DrawingContext drawingContext, SolidColorBrush fillBrush,
            double xOffset, double yOffset, double colorCellWidth, double colorWidth, double cornerRadius,
            SolidColorBrush bridgeToBrush);
        void DrawColorInGrid(DrawingContext drawingContext, ColorGridDrawStyle drawStyle, Color color, SolidColorBrush fillBrush, SolidColorBrush bridgeToBrush,
            Point cellDrawOffset, bool drawSelectionBorder, bool drawDropBarOnLeft, bool drawDropBarOnRight);
        void DrawAddColorsPrompt(DrawingContext drawingContext, double actualHeight, double actualWidth);
        Border CreateToolTipBorder(bool placeLabelIntoStackPanel);
    }
}
