/*
 * Base for PDF draw instructions, holding a position, a maximum width, and whether the Y offset
 * runs downward.
 */
namespace WelroLio.Core.Pdf
{
    public abstract class PdfDrawDirective
    {
        protected PdfDrawDirective(double xOffset = 0, double yOffset = 0, double maxWidth = -1, bool useDescendingYOffset = false)
        {
            XOffset = xOffset;
            YOffset = yOffset;
            MaxWidth = maxWidth;
            UseDescendingYOffset = useDescendingYOffset;
        }

        public double XOffset { get; private set; }
        /// <summary>
        /// YOffset is the only property settable after construction; the text and image generator
        /// shifts it when stacking directives.
        /// </summary>
        public double YOffset { get; set; }
        public double MaxWidth { get; private set; }
        public bool UseDescendingYOffset { get; private set; }
    }
}
