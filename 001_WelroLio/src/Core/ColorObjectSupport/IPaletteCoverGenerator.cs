using System;
using System.Windows.Media;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.ColorObjectSupport {
    /// <summary>
    /// Builds the PDF cover for a palette and attaches it to the palette.
    /// </summary>
    public interface IPaletteCoverGenerator {

        /// <summary>
        /// Generate a PDF that contains the image, header, footer that will be used as the cover.
        /// 
        /// Dimension notes:
        /// 
        /// Images look fine at 8" square, aka 8" x 8".  (Gray0 is an example).
        /// 
        /// Image is letter size, with margins of 1/4" (Gray0 is an example).
        /// 
        /// Should be possible to change to A4, etc. More dynamic if needed.
        /// Image needed will become 7.74" x 7.74" if margins are 1/4".
        /// Confirmed, use (400 * (8.27" / 8.5")) = 389 (integer) = 400px for 7.74".
        /// </summary>
        /// <exception cref="InvalidOperationException">Thrown when something unexpected happened while generating the cover.</exception>
        void GeneratePdfCover(String paletteName, String bridgeToItemName, byte[] imageData, out byte[] pdfData, out ImageSource image);


        /// <summary>
        /// Generate the PDF cover and set it on the palette.
        /// </summary>
        /// <param name="customBridgeToItemName">Use this override, if needed, to generate the PDF.  Useful when bridging hasn't happened yet in e.g. the Import process.</param>
        /// <exception cref="InvalidOperationException">Thrown when GeneratePdfCover throws, and we can't return nicely to birdge.</exception>
        void GenerateAndSetPdfCover(IPalette palette, string customBridgeToItemName = null);

        /// <summary>
        /// Load the PDF into the palette.
        /// </summary>
        /// <returns>True when PDF file is loaded successfully, false when it fails.</returns>
        /// <exception cref="NotSupportedException">Thrown when cover image is not a PDF file.</exception>
        bool SetPdfCoverFromFile(IPalette palette, string pdfFilePath);
    }
}
