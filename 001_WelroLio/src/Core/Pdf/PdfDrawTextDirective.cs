/*
 * Describes one block of text to draw in a PDF: its content, color, font, size, transparency and
 * limits on height and line count, while position, width and y-offset direction go to the base
 * directive.
 */
using System.Windows.Media;

namespace WelroLio.Core.Pdf
{
    public class PdfDrawTextDirective : PdfDrawDirective
    {
        /// <summary>
        /// All values are fixed by the constructor, since every setter is private.
        /// </summary>
        public string Text { get; private set; }
        public Color TextColor { get; private set; }
        public PdfFonts TextFont { get; private set; }
        public double TextSize { get; private set; }
        public PdfTransparencies TextTransparency { get; private set; }
        public double MaxHeight { get; private set; }
        public int MaxLines { get; private set; }

        /// <summary>
        /// Defaults give size 12, opaque Helvetica at offset 0, 0.
        /// </summary>
        public PdfDrawTextDirective(string text, Color textColor,
            PdfFonts textFont = PdfFonts.Helvetica, double textSize = 12, PdfTransparencies textTransparency = PdfTransparencies.Opaque,
            double maxHeight = -1, int maxLines = int.MaxValue, 
            double xOffset = 0, double yOffset = 0, double maxWidth = -1, bool useDescendingYOffset = false)
            : base(xOffset, yOffset, maxWidth, useDescendingYOffset)
        {
            Text = text;
            TextColor = textColor;
            TextFont = textFont;
            TextSize = textSize;
            TextTransparency = textTransparency;
            MaxHeight = maxHeight;
            MaxLines = maxLines;
        }
    }
}
