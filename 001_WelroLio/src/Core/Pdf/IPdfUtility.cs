/*
 * Declares PDF rendering to PNG image sources and the drawing of directives to a new file.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace WelroLio.Core.Pdf
{
    public interface IPdfUtility
    {
        ImageSource GetPdfDataAsPng( byte[] pdfData );
        ImageSource DrawDirectivesAndGetAsPng( string filePath, IEnumerable<PdfDrawDirective> directives );
        /// <summary>
        /// The page size defaults to 612 by 792 when omitted; in PDF units of 1/72 inch, that is
        /// 8.5 by 11 inches.
        /// </summary>
        void DrawDirectivesToNewFile( string filePath, IEnumerable<PdfDrawDirective> directives, double pageWidth = 612.0f, double pageHeight = 792.0f );
    }
}
