/*
 * Builds a palette's horizontal cover by copying an embedded PDF template to a temporary file,
 * collecting text directives and an optional image directive, and having the PDF utility draw them
 * and return a PNG preview. The PDF bytes are then read back from the temporary file, and the file
 * is deleted. GenerateAndSetPdfCover takes a palette's name, bridge item name and source image
 * through that path, stores both results on the palette and publishes a cover-changed event.
 * SetPdfCoverFromFile uses an existing PDF from disk instead. It renders that PDF before storing
 * anything, so a PDF that cannot be rendered leaves the palette's cover data as it was.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Events;
using WelroLio.Core.Pdf;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ColorObjectSupport
{
    [InjectedSingleton]
    public class PaletteCoverGenerator : IPaletteCoverGenerator
    {
        private const string CoverFileResourcePath = "WelroLio.Resources.Templates.PaletteEmptyCover.pdf";
        /// <summary>
        /// Both text lines share the same left offset and width limit. Only the first line is given
        /// an explicit vertical offset.
        /// </summary>
        private const int TextMaxWidth = 325;
        private const int FirstLineTextXOffset = 20;
        private const int FirstLineTextYOffset = 40;

        private readonly IFileUtility _fileUtility;
        private readonly IResourceWriter _resourceWriter;
        private readonly IPdfUtility _pdfUtility;
        private readonly IEventAggregatorWrapper _eventAggregator;
        private readonly IPdfImageTextGenerator _pdfImageTextGenerator;
        private readonly ILogger _logger;

        public PaletteCoverGenerator(IFileUtility fileUtility, IResourceWriter resourceWriter, IPdfUtility pdfUtility,
            IEventAggregatorWrapper eventAggregator, IPdfImageTextGenerator pdfImageTextGenerator, ILogger logger)
        {
            _fileUtility = fileUtility;
            _resourceWriter = resourceWriter;
            _pdfUtility = pdfUtility;
            _eventAggregator = eventAggregator;
            _pdfImageTextGenerator = pdfImageTextGenerator;
            _logger = logger;
        }

        public void GeneratePdfCover(string paletteName, string bridgeToItemName, byte[] imageData, out byte[] pdfData, out ImageSource image)
        {
            // The directives are drawn into this temporary copy of the template, which is why its
            // bytes are read only after drawing.
            var tempFilePath = _fileUtility.GetTempFilePath();
            _resourceWriter.WriteEmbeddedResourceToDisk(CoverFileResourcePath, tempFilePath);

            var drawDirectives = new List<PdfDrawDirective>();

            AddDrawTextDirectives(drawDirectives, paletteName, bridgeToItemName);

            // Without image data the cover carries only text.
            if (imageData != null)
                drawDirectives.Add(new PdfDrawImageDirective(imageData, true, centerY: 470));

            image = _pdfUtility.DrawDirectivesAndGetAsPng(tempFilePath, drawDirectives);
            pdfData = _fileUtility.ReadBytesFromFile(tempFilePath);
            _fileUtility.DeleteFile(tempFilePath);
        }

        /// <summary>
        /// Always adds the palette name line. A second, smaller, half-transparent line is added
        /// only when the bridge item name is non-empty. Each directive is handed to the text
        /// generator, which appends to the shared list in order.
        /// </summary>
        private void AddDrawTextDirectives(IList<PdfDrawDirective> drawDirectives, string paletteName, string bridgeToItemName)
        {
            var bridgeToItemNameDefined = !string.IsNullOrEmpty(bridgeToItemName);
            const PdfFonts paletteNameFont = PdfFonts.HelveticaBoldOblique;
            var paletteNameFontColor = Colors.White;
            // The name shrinks when a second line follows. For example, a palette with a bridge
            // item name gets size 20; without one it gets 22.
            var paletteNameFontSize = bridgeToItemNameDefined ? 20 : 22;

            var paletteNameText = new PdfDrawTextDirective(paletteName, paletteNameFontColor, paletteNameFont, paletteNameFontSize, xOffset: FirstLineTextXOffset,
                maxWidth: TextMaxWidth, yOffset: FirstLineTextYOffset);

            _pdfImageTextGenerator.AddDrawTextOrImageDirective(drawDirectives, paletteNameText);

            if (bridgeToItemNameDefined)
            {
                const PdfFonts bridgeNameFont = PdfFonts.HelveticaBold;
                var bridgeNameFontColor = Colors.White;
                const int bridgeNameFontSize = 14;
                const PdfTransparencies bridgeNameTransparency = PdfTransparencies.Half;

                var bridgeItemNameText = new PdfDrawTextDirective(bridgeToItemName, bridgeNameFontColor, bridgeNameFont, bridgeNameFontSize,
                    textTransparency: bridgeNameTransparency, xOffset: FirstLineTextXOffset, maxWidth: TextMaxWidth);

                _pdfImageTextGenerator.AddDrawTextOrImageDirective(drawDirectives, bridgeItemNameText);
            }
        }

        public void GenerateAndSetPdfCover(IPalette palette, string customBridgeToItemName = null)
        {
            byte[] pdfData;
            ImageSource image;
            // A bridge item on the palette wins. customBridgeToItemName is used only when the
            // palette has none, and if it is null or empty the cover gets a single line.
            var bridgeToItemName = palette.HasBridgeToItem ? palette.BridgeToItem.Name : customBridgeToItemName;
            GeneratePdfCover(palette.Name, bridgeToItemName, palette.SourceImageData, out pdfData, out image);
            palette.SetHorizontalCoverData(pdfData, PaletteCoverDataFormats.Pdf);
            palette.HorizontalCoverImage = image;
            // Published only after both the cover data and the image are set on the palette, so
            // subscribers see both.
            _eventAggregator.Publish(new PaletteHorizontalCoverChangedEventPayload(palette));
        }

        public bool SetPdfCoverFromFile(IPalette palette, string pdfFilePath)
        {
            // A null path returns false without reading anything or changing the palette.
            if (pdfFilePath == null) return false;
            var pdfData = _fileUtility.ReadBytesFromFile(pdfFilePath);
            try
            {
                // If conversion throws, the error is logged and false is returned before
                // SetHorizontalCoverData runs, so the old cover data stays. No cover-changed event
                // is published on this path.
                palette.HorizontalCoverImage = _pdfUtility.GetPdfDataAsPng(pdfData);
            }
            catch (Exception e)
            {
                _logger.ErrorFormat("Error getting specified PDF data as PNG:{0}{1}", Environment.NewLine, e);
                return false;
            }
            palette.SetHorizontalCoverData(pdfData, PaletteCoverDataFormats.Pdf);
            return true;
        }
    }
}
