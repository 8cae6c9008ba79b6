/*
 * Describes a rectangle to draw in a PDF: its outline and fill colours, which of them to draw, the
 * outline width, its offsets and its maximum size.
 */
namespace WelroLio.Core.Pdf
{
    using System.Windows.Media;

    public class PdfDrawBoxDirective : PdfDrawDirective
    {
        public PdfDrawBoxDirective(Color outlineColor, Color fillColor,
            PdfDrawBoxOptions drawBoxOption = PdfDrawBoxOptions.Outline, double outlineWidth = 1,
            double xOffset = 0, double yOffset = 0, double maxWidth = 0, double maxHeight = 0,
            bool useDescendingYOffset = false)
            : base(xOffset, yOffset, maxWidth, useDescendingYOffset)
        {
            OutlineColor = outlineColor;
            FillColor = fillColor;
            DrawBoxOption = drawBoxOption;
            OutlineWidth = outlineWidth;
            // maxWidth defaults to 0 here and is stored by the base class, while MaxHeight exists
            // only on this type.
            MaxHeight = maxHeight;
        }

        public Color OutlineColor { get; private set; }
        public Color FillColor { get; private set; }
        public PdfDrawBoxOptions DrawBoxOption { get; private set; }
        public double OutlineWidth { get; private set; }
        public double MaxHeight { get; private set; }
    }
}
