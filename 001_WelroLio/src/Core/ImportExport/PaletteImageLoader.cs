/*
 * Turns a palette's raw cover and source image data into image objects and stores them on the
 * palette. LoadImages runs the horizontal cover step first and loads the source image only if that
 * step succeeded, because && short-circuits. Each step locks on the palette while reading the data
 * and writing the image. Each returns true when there is no data, and returns false after logging
 * when conversion yields null. Only the cover step publishes a change event, and it does so after
 * leaving the lock.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Events;
using WelroLio.Core.Pdf;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ImportExport
{
    [InjectedSingleton]
    public class PaletteImageLoader : IPaletteImageLoader
    {
        private readonly IPdfUtility _pdfUtility;
        private readonly ILogger _logger;
        private readonly IImageUtility _imageUtility;
        private readonly IEventAggregatorWrapper _eventAggregator;

        public PaletteImageLoader(
            IPdfUtility pdfUtility,
            ILogger logger,
            IImageUtility imageUtility,
            IEventAggregatorWrapper eventAggregator)
        {
            _pdfUtility = pdfUtility;
            _logger = logger;
            _imageUtility = imageUtility;
            _eventAggregator = eventAggregator;
        }

        public bool LoadImages(IPalette palette)
        {
            var loaded = LoadHorizontalCoverImage(palette) && LoadSourceImage(palette);
            return loaded;
        }

        /// <summary>
        /// Only the PDF cover format is converted; any other format throws
        /// ArgumentOutOfRangeException rather than returning false.
        /// </summary>
        private bool LoadHorizontalCoverImage(IPalette palette)
        {
            lock (palette)
            {
                if (!palette.HasHorizontalCoverData)
                {
                    return true;
                }

                ImageSource cover = null;
                var format = palette.HorizontalCoverDataFormat;
                switch (format)
                {
                    case PaletteCoverDataFormats.Pdf:
                        cover = _pdfUtility.GetPdfDataAsPng(palette.HorizontalCoverData);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                if (cover == null)
                {
                    _logger.ErrorFormat("Invalid horizontal cover image data specified for palette [{0}]", palette);
                    return false;
                }

                palette.HorizontalCoverImage = cover;
            }

            // The event is published outside the lock, so subscribers that read the palette run
            // without the palette lock held.
            _eventAggregator.Publish(new PaletteHorizontalCoverChangedEventPayload(palette));
            return true;
        }

        private bool LoadSourceImage(IPalette palette)
        {
            lock (palette)
            {
                if (!palette.HasSourceImageData)
                {
                    return true;
                }

                BitmapImage sourceImage = _imageUtility.CreateImage(palette.SourceImageData, 0);
                if (sourceImage == null)
                {
                    _logger.ErrorFormat("Invalid source image data specified for palette [{0}].", palette);
                    return false;
                }

                palette.SourceImage = sourceImage;
            }

            // A changed event doesn't need to fire here, since there are no UI elements tied directly to source image.
            return true;
        }
    }
}
