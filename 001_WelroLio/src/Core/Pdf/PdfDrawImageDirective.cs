namespace WelroLio.Core.Pdf
{
    /// <summary>
    /// An image to be drawn.
    /// </summary>
    public class PdfDrawImageDirective : PdfDrawDirective
    {
        /// <summary>
        /// SourceTextDirective is set when the image stands in for text, and the generator reads
        /// its TextSize for later offsets.
        /// </summary>
        public PdfDrawImageDirective(byte[] imageData, 
            bool shouldVerticallyCenterImage = true, PdfDrawTextDirective sourceTextDirective = null,
            double xOffset = 0, double yOffset = 0, double maxWidth = -1, bool useDescendingYOffset = false, double centerY = -1)
            : base(xOffset, yOffset, maxWidth, useDescendingYOffset)
        {
            CenterY = centerY;
            ImageData = imageData;
            ShouldVerticallyCenterImage = shouldVerticallyCenterImage;
            SourceTextDirective = sourceTextDirective;
        }

        public byte[] ImageData { get; private set; }
        public bool ShouldVerticallyCenterImage { get; private set; }
        public PdfDrawTextDirective SourceTextDirective { get; private set; }
        /// <summary>Where a vertically centred image has its centre; -1 means the middle of the page.</summary>
        public double CenterY { get; private set; }
    }
}
