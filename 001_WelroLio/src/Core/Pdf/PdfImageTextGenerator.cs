/*
 * Adds a text draw directive to a list. The directive is added as it is, or, when its text
 * contains characters the string utility flags as high Unicode, as a PNG image of that text
 * rendered with WPF. The image path formats the text in bold Arial with the directive's colour and
 * transparency and renders it into a bitmap sized by the directive's limits or by the measured
 * text. It then wraps the PNG bytes in an image directive that keeps the source text directive.
 * Both paths adjust the Y offset by the height of the previous entry when that entry uses
 * descending offsets.
 */
namespace WelroLio.Core.Pdf
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Config;
    using ImportExport;
    using Utility;
    using FlowDirection = System.Windows.FlowDirection;

    public class PdfImageTextGenerator : IPdfImageTextGenerator
    {
        /// <summary>
        /// At 96 DPI, one bitmap pixel equals one WPF device-independent unit, so the pixel size
        /// matches the measured text size.
        /// </summary>
        private const double StandardDpi = 96;
        private readonly IStringUtility _stringUtility;
        private readonly ICultureUtility _cultureUtility;
        private readonly IImageUtility _imageUtility;
        private readonly IFilePathChecker _filePathChecker;
        private readonly Typeface _arialTypeface;

        public PdfImageTextGenerator(IStringUtility stringUtility, ICultureUtility cultureUtility,
            IImageUtility imageUtility, IFilePathChecker filePathChecker)
        {
            _stringUtility = stringUtility;
            _cultureUtility = cultureUtility;
            _imageUtility = imageUtility;
            _filePathChecker = filePathChecker;
            _arialTypeface = new Typeface("Arial");
        }

        /// <summary>
        /// Only the last element of drawDirectives affects the offset of the directive being added.
        /// </summary>
        public void AddDrawTextOrImageDirective(IList<PdfDrawDirective> drawDirectives, PdfDrawTextDirective drawTextDirective)
        {
            if (!_stringUtility.ContainsHighUnicodeChars(drawTextDirective.Text))
            {
                if (drawDirectives.Count > 0)
                {
                    var previousImageDirective = drawDirectives[drawDirectives.Count - 1] as PdfDrawImageDirective;
                    if (previousImageDirective != null && previousImageDirective.UseDescendingYOffset)
                    {
                        // For example, if the previous image came from 14-point text with
                        // descending offsets, this text's YOffset grows by 14. The caller's
                        // directive is changed before it is added.
                        drawTextDirective.YOffset += previousImageDirective.SourceTextDirective.TextSize;
                    }
                }

                drawDirectives.Add(drawTextDirective);
            }
            else
            {
                // The text is drawn at the origin of a visual and then rendered into a bitmap.
                var drawingVisual = new DrawingVisual();
                DrawingContext drawingContext = drawingVisual.RenderOpen();
                FormattedText formattedText = GetFormattedTextToDraw(drawTextDirective);
                drawingContext.DrawText(formattedText, new System.Windows.Point());
                drawingContext.Close();

                // A limit above -1 takes precedence over the measured size. The casts truncate, so
                // a measured width of 120.8 gives a 120-pixel bitmap.
                double imageWidth = drawTextDirective.MaxWidth > -1 ? drawTextDirective.MaxWidth : formattedText.Width;
                double imageHeight = drawTextDirective.MaxHeight > -1 ? drawTextDirective.MaxHeight : formattedText.Height;
                var bitmapSource = new RenderTargetBitmap((int)imageWidth, (int)imageHeight,
                    StandardDpi, StandardDpi, PixelFormats.Default);
                bitmapSource.Render(drawingVisual);
                byte[] imageData = _imageUtility.ConvertImageToPngData(bitmapSource);

                double yOffset = GetYOffset(drawDirectives, drawTextDirective);
                // The image is not vertically centred, and its MaxWidth stays at the default of
                // -1. The source text directive is kept so that a following text directive can
                // offset by its TextSize.
                var newImageDirective = new PdfDrawImageDirective(imageData, false, drawTextDirective,
                    drawTextDirective.XOffset, yOffset, useDescendingYOffset: drawTextDirective.UseDescendingYOffset);
                drawDirectives.Add(newImageDirective);
            }
        }

        private FormattedText GetFormattedTextToDraw(PdfDrawTextDirective drawTextDirective)
        {
            SolidColorBrush textBrush = GetTextBrush(drawTextDirective);
            // The size is at least 12: a TextSize of 8 is drawn at 12 with a line height of 18.
            double textSize = Math.Max(drawTextDirective.TextSize, 12);
            var formattedText = new FormattedText(
                _filePathChecker.GetNameWithSubstitutedSpecialChars(drawTextDirective.Text),
                _cultureUtility.CurrentThreadCulture,
                FlowDirection.LeftToRight, _arialTypeface, textSize, textBrush)
            {
                LineHeight = textSize * 1.5
            };
            // Limits above -1 constrain the wrapping width and the maximum height of the laid-out
            // text.
            if (drawTextDirective.MaxWidth > -1)
            {
                formattedText.MaxTextWidth = drawTextDirective.MaxWidth;
            }
            if (drawTextDirective.MaxHeight > -1)
            {
                formattedText.MaxTextHeight = drawTextDirective.MaxHeight;
            }
            formattedText.SetFontWeight(FontWeights.Bold);
            return formattedText;
        }

        private static SolidColorBrush GetTextBrush(PdfDrawTextDirective drawTextDirective)
        {
            // Only RGB is taken from the directive; the alpha set here is replaced on the next
            // line.
            Color color = new Color {R = drawTextDirective.TextColor.R, G = drawTextDirective.TextColor.G, 
                B = drawTextDirective.TextColor.B, A = 0x7F };
            color.A = GetOpacityFromTextDirective(drawTextDirective);
            return new SolidColorBrush(color);
        }

        /// <summary>
        /// Maps Opaque, Half and Transparent to alpha 255, 127 and 0; any other value throws.
        /// </summary>
        private static byte GetOpacityFromTextDirective(PdfDrawTextDirective drawTextDirective)
        {
            switch (drawTextDirective.TextTransparency)
            {
                case PdfTransparencies.Opaque:
                    return 0xFF;
                case PdfTransparencies.Half:
                    return 0x7F;
                case PdfTransparencies.Transparent:
                    return 0x00;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// With YOffset 100 and TextSize 10, a descending offset gives 90 and an ascending one
        /// gives 110, while a YOffset of 0 stays 0. If the previous directive is descending text of
        /// size 12, another 12 is subtracted, so 90 becomes 78.
        /// </summary>
        private static double GetYOffset(IList<PdfDrawDirective> drawDirectives, PdfDrawTextDirective drawTextDirective)
        {
            double yOffset = drawTextDirective.YOffset == 0 ? 0 : (drawTextDirective.UseDescendingYOffset ?
                drawTextDirective.YOffset - drawTextDirective.TextSize : drawTextDirective.YOffset + drawTextDirective.TextSize);

            // when adding two textual directives in a row, we usually need to offset the second one to account for the
            // previous text height, which we don't initially account for because we generate the image with correct height.
            var previousTextDirective = drawDirectives.Count > 0 ? drawDirectives[drawDirectives.Count - 1] as PdfDrawTextDirective : null;
            if (previousTextDirective != null && previousTextDirective.UseDescendingYOffset)
            {
                yOffset += -previousTextDirective.TextSize;
            }
            return yOffset;
        }
    }
}
