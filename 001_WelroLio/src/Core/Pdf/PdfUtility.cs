/*
 * Renders PDF content to WPF images and draws text, image and box directives into PDF files, all
 * through one native library object that is created lazily and then reused. PDF bytes are written
 * to a temporary file, page one is rendered as PNG bytes, and ConvertDataToImage turns those bytes
 * into a BitmapFrame. Drawing either loads an existing file, applies the directives, renders page
 * one and saves back over the same path, or builds a new page and saves it to the given path. The
 * library's current document, font, colours, transparency and selected image persist between
 * calls. Each sequence therefore opens or creates its document, draws, saves and removes it, in
 * that order.
 */
namespace WelroLio.Core.Pdf
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using WelroLio.Core.Config;
    using WelroLio.Core.Utility;

    [InjectedSingleton]
    public class PdfUtility : IPdfUtility
    {
        private const string DllName = "QuickPDFDLL0723.dll";

        private const string LicenseKey = "YOUR_QUICKPDF_LICENSE_KEY";

        private static readonly string NoPassword = string.Empty;

        /// <summary>
        /// 72 dots per inch matches PDF points, so one rendered pixel stands for one point; for
        /// example, a 612-point-wide page renders 612 pixels wide.
        /// </summary>
        private const int DPI = 72;

        private const int PngFormat = 5;

        /// <summary>
        /// Only this first page is ever rendered.
        /// </summary>
        private const int FirstPageNumber = 1;

        /// <summary>
        /// Created on the first use of PdfWriter and then reused by every later call on this
        /// instance.
        /// </summary>
        private QuickPDFDLL0723.PDFLibrary _pdfWriter;

        private QuickPDFDLL0723.PDFLibrary PdfWriter
        {
            get { return _pdfWriter ?? GeneratePdfWriter(); }
        }

        private readonly IFileUtility _fileUtility;
        private readonly ILogger _logger;

        public PdfUtility(IFileUtility fileUtility, ILogger logger)
        {
            _fileUtility = fileUtility;
            _logger = logger;
        }

        private QuickPDFDLL0723.PDFLibrary GeneratePdfWriter()
        {
            _pdfWriter = new QuickPDFDLL0723.PDFLibrary(DllName);
            // Unlocking has to succeed before any drawing or rendering; any Unlocked result other
            // than 1 throws ApplicationException.
            _pdfWriter.UnlockKey(LicenseKey);

            if (_pdfWriter.Unlocked() != 1)
            {
                throw new ApplicationException("The QuickPDF library is not licensed correctly.");
            }
            return _pdfWriter;
        }

        public ImageSource GetPdfDataAsPng(byte[] pdfData)
        {
            // The native open call takes a path, so the bytes go to a temporary file first; the
            // finally block deletes that file even when rendering throws.
            var tempFilePath = _fileUtility.GetTempFilePath();
            _fileUtility.WriteBytesToFile(pdfData, tempFilePath);

            try
            {
                return OpenFileAndRenderToPng(tempFilePath);
            }
            finally
            {
                _fileUtility.DeleteFile(tempFilePath, false);
            }

        }

        private BitmapFrame OpenFileAndRenderToPng(string filePath)
        {
            // The returned document id is used by the page lookup, the render and the close call
            // below.
            int documentId = PdfWriter.DAOpenFile(filePath, NoPassword);

            int pageId = PdfWriter.DAFindPage(documentId, PdfUtility.FirstPageNumber);
            byte[] data = PdfWriter.DARenderPageToString(documentId, pageId, PdfUtility.PngFormat, PdfUtility.DPI); // since DPI = 72, dots per inch is equal to unit inches!
            // The file is closed before conversion because the PNG bytes are already held in data.
            PdfWriter.DACloseFile(documentId);

            return ConvertDataToImage(data);
        }

        private BitmapFrame ConvertDataToImage(byte[] imageData)
        {
            // OnLoad reads the whole image before the using block disposes the stream. A decode
            // failure is logged and null is returned, so callers can receive a null image.
            using (var inputStream = new MemoryStream(imageData))
            {
                try
                {
                    var frame = BitmapFrame.Create(inputStream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                    return frame;
                }
                catch (Exception ex)
                {
                    _logger.ErrorFormat("Got an error converting data to image:{0}{1}", Environment.NewLine, ex);
                    return null;
                }
            }
        }

        private ImageSource ModifyPdfAndGetAsPng(string filePath, Action modifyAction)
        {
            // Loads the file as the library's current document, which modifyAction then draws on.
            PdfWriter.LoadFromFile(filePath);
            modifyAction();
            // Rendered after modifyAction and before saving, so the image shows the changes; note
            // that the argument order here differs from DARenderPageToString.
            var data = PdfWriter.RenderPageToString(DPI, FirstPageNumber, PngFormat);

            // Overwrites the source file with the modified document, then removes the document at
            // index 0 from the library.
            PdfWriter.SaveToFile(filePath);
            int documentId = PdfWriter.GetDocumentID(0);
            PdfWriter.RemoveDocument(documentId);

            var frame = ConvertDataToImage(data);
            return frame;
        }

        public ImageSource DrawDirectivesAndGetAsPng(string filePath, IEnumerable<PdfDrawDirective> directives)
        {
            return ModifyPdfAndGetAsPng(filePath, () => DrawDirectivesToDocument(directives));
        }

        /// <summary>
        /// The defaults of 612 by 792 points give an 8.5 by 11 inch page at 72 points per inch.
        /// </summary>
        public void DrawDirectivesToNewFile(string filePath, IEnumerable<PdfDrawDirective> directives, double pageWidth = 612.0, double pageHeight = 792.0 )
        {
            var documentId = PdfWriter.NewDocument();
            // Set before drawing because DrawDirectivesToDocument reads PageWidth and PageHeight
            // to place directives.
            PdfWriter.SetPageDimensions(pageWidth, pageHeight);
            PdfWriter.SetOpenActionDestination(FirstPageNumber, 100);
            DrawDirectivesToDocument(directives);

            PdfWriter.SaveToFile(filePath);
            PdfWriter.RemoveDocument(documentId);
        }

        private void DrawDirectivesToDocument(IEnumerable<PdfDrawDirective> directives)
        {
            // the default y-direction (vertical) on a PDF is backwards from what one might normally expect.
            // When we work down the page from the top, we actually are descending downward from the start point.
            var yRangeAxis = (double) PdfWriter.PageHeight();
            // yRangeRemainder starts at the page height, and only text and image directives
            // consume it, each subtracting its YOffset and then its height. Boxes leave it
            // unchanged. Example: on a 792-point page, text with YOffset 36 and a wrapped height
            // of 20 is drawn at 756 and leaves 736.
            var yRangeRemainder = yRangeAxis;

            var xRangeAxis = (double) PdfWriter.PageWidth();

            // Directives that are none of the three handled types are skipped without any log
            // entry.
            foreach (var directive in directives)
            {
                var textDirective = directive as PdfDrawTextDirective;
                if (textDirective != null)
                {
                    PdfWriter.AddStandardFont((int)textDirective.TextFont); // once we add a font, it is used for all output until the next AddFont is issued
                    SetPdfColor(PdfWriter.SetTextColor, textDirective.TextColor);
                    PdfWriter.SetTransparency((int)textDirective.TextTransparency); // text transparency setting sticks until it is changed again (such as by overlapping highlight transparency change)

                    // A MaxWidth of -1 means the full page width.
                    var currentTextWidth = textDirective.MaxWidth == -1
                        ? xRangeAxis
                        : textDirective.MaxWidth;

                    var currentTextSize = textDirective.TextSize;
                    // Shrinks the size one point per pass until the wrapped line count is at most
                    // MaxLines, and sets a size at least once. Example: with TextSize 12 and
                    // MaxLines 2, text that wraps to 3 lines at 12 and 2 at 11 sets 12, then 11,
                    // and stops with 11 in effect.
                    do
                    {
                        PdfWriter.SetTextSize(currentTextSize);
                        currentTextSize--;
                    } while (PdfWriter.GetWrappedTextLineCount(currentTextWidth, textDirective.Text) > textDirective.MaxLines);

                    yRangeRemainder -= textDirective.YOffset;
                    // With UseDescendingYOffset the text goes at the running remainder. Otherwise
                    // YOffset is used directly as the position, though it has still been
                    // subtracted from the remainder above.
                    var yOffset = textDirective.UseDescendingYOffset ? yRangeRemainder : textDirective.YOffset;

                    PdfWriter.DrawWrappedText(textDirective.XOffset, yOffset, currentTextWidth, textDirective.Text);

                    // Measured with the final size and width, so the next descending directive
                    // starts below this block.
                    var textHeight = PdfWriter.GetWrappedTextHeight(currentTextWidth, textDirective.Text);
                    yRangeRemainder -= textHeight;
                    continue;
                }

                var imageDirective = directive as PdfDrawImageDirective;
                if (imageDirective != null)
                {
                    _logger.Debug("Loading image data into PDF file");
                    var pngData = imageDirective.ImageData;

                    var imageId =  PdfWriter.AddImageFromString(pngData, 2);
                    // A result of zero means the library rejected the data; the directive is
                    // skipped before its YOffset or height changes the remainder.
                    if (imageId == 0)
                    {
                        _logger.ErrorFormat("Unable to add image byte array ({0} bytes) to PDF (may be an unsupported image format).", pngData.Length);
                        continue;
                    }

                    PdfWriter.SelectImage(imageId);
                    // Images reset transparency to 0. A following box inherits that value, while
                    // text sets its own.
                    PdfWriter.SetTransparency(0);

                    yRangeRemainder -= imageDirective.YOffset;
                    var unvalidatedYOffset = imageDirective.UseDescendingYOffset ? yRangeRemainder : imageDirective.YOffset;

                    var height = PdfWriter.ImageHeight();
                    yRangeRemainder -= height;

                    // Centring uses CenterY, or else the page height. For a 792-point page and a
                    // 100-point image this gives 396 + 50 = 446.
                    var centerY = imageDirective.CenterY > -1 ? imageDirective.CenterY : yRangeAxis / 2;
                    // When centring, CenterY plus half the height replaces the offset computed
                    // above, but the remainder has already been reduced by YOffset and height.
                    var yOffset = imageDirective.ShouldVerticallyCenterImage ? centerY + (height / 2d) : unvalidatedYOffset;

                    PdfWriter.DrawImage(imageDirective.XOffset, yOffset, PdfWriter.ImageWidth(), height);

                    continue;
                }

                var boxDirective = directive as PdfDrawBoxDirective;
                if (boxDirective != null)
                {
                    // Boxes use absolute offsets and set fill colour, outline colour and line
                    // width each time, so they do not depend on colours left by earlier
                    // directives.
                    SetPdfColor(PdfWriter.SetFillColor, boxDirective.FillColor);
                    SetPdfColor(PdfWriter.SetLineColor, boxDirective.OutlineColor);
                    PdfWriter.SetLineWidth(boxDirective.OutlineWidth);
                    PdfWriter.DrawBox(boxDirective.XOffset, boxDirective.YOffset, boxDirective.MaxWidth, boxDirective.MaxHeight, (int)boxDirective.DrawBoxOption);

                    continue;
                }
            }
        }

        /// <summary>
        /// Converts 0 to 255 channel bytes into the 0 to 1 range the setters take; for example, 128
        /// becomes about 0.502. Alpha is ignored, and the setter's int result is discarded.
        /// </summary>
        private static void SetPdfColor(Func<double, double, double, int> setColorAction, System.Windows.Media.Color color)
        {
            double red = color.R * 1.0 / 255.0;
            double green = color.G * 1.0 / 255.0;
            double blue = color.B * 1.0 / 255.0;
            setColorAction(red, green, blue);
        }
    }
}
