/*
 * Turns image files and byte arrays into WPF bitmaps, encodes bitmaps as BMP, JPEG, PNG or TIFF
 * bytes, and converts between WPF bitmaps and System.Drawing icons. Decoding and freezing go
 * through the injected dispatcher wrapper's SafeDispatch, whose return value is handed back to the
 * caller; file access goes through the file utility. A decode that fails with FileFormatException
 * is tried once more with embedded color profiles ignored, and decode failures end as null rather
 * than as an exception.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WelroLio.Core.Config;
using WelroLio.UI.Core;
using Icon = System.Drawing.Icon;

namespace WelroLio.Core.Utility
{
    [InjectedSingleton]

    public class ImageUtility : IImageUtility
    {
        #region Constructor(s)

        public ImageUtility(IDispatcherWrapper dispatcherWrapper, ILogger logger, IFileUtility fileUtility)
        {
            _dispatcherWrapper = dispatcherWrapper;
            _logger = logger;
            _fileUtility = fileUtility;
        }

        #endregion  Constructor(s)

        #region Private Properties
        #endregion  Private Properties

        #region Private Methods

        /// <summary>
        /// The file stream is closed when the lambda returns; by then OnLoad caching has read all
        /// the pixels, so the image no longer depends on the file.
        /// </summary>
        private BitmapImage CreateImageOnMainThread(string filePath, int decodePixelWidth)
        {
            return _dispatcherWrapper.SafeDispatch(() =>
            {
                using (var streamSource = _fileUtility.OpenReadStream(filePath))
                {
                    return CreateImage(streamSource, decodePixelWidth);
                }
            });
        }

        private BitmapImage CreateImageOnMainThread(byte[] imageData, int decodePixelWidth)
        {
            return _dispatcherWrapper.SafeDispatch(() =>
            {
                using (var imageDataSteam = new MemoryStream(imageData))
                {
                    return CreateImage(imageDataSteam, decodePixelWidth);
                }
            });
        }

        /// <summary>
        /// Never throws: a FileFormatException triggers one retry with color profiles ignored, and
        /// that retry's own failure returns null silently; any other exception is logged at debug
        /// level and also gives null.
        /// </summary>
        private BitmapImage CreateImage(Stream streamSource, int decodePixelWidth)
        {
            try
            {
                var image = CreateImage(streamSource, decodePixelWidth, false);
                return image;
            } catch (FileFormatException) //Even though we should never get this, it happens
            {
                //Default.pdf doesn't immediately throw the FileFormatException but error below about incorrect color profile
                //"the image metadata for property ''System.Windows.Media.Imaging.BitmapMetadata'' does not match the required type. Cannot mix colorcontexts embedded in the metadata and the decoder. The property '/app1/ifd/{ushort=34675}' is a ColorContext when a string type is expected.
                //So we'll attempt to ignore it
                try
                {
                    // The stream may already have been partly read by the failed attempt; this
                    // retry rewinds it to the start first.
                    streamSource.Position = 0;
                    var image = CreateImage(streamSource, decodePixelWidth, true);
                    return image;
                } catch 
                {
                    return null;
                }
            } catch (Exception ex)
            {
                _logger.DebugFormat("Unable to import image:{0}{1}.", Environment.NewLine, ex.Message);
                return null;
            } 
        }

        /// <summary>
        /// A DecodePixelWidth of 0 decodes at the native size; a positive value decodes at that
        /// width and keeps the aspect ratio, since no height is set.
        /// </summary>
        private static BitmapImage CreateImage(Stream streamSource, int decodePixelWidth, bool ignoreColorProfile)
        {
            var image = new BitmapImage();
            image.BeginInit();

            //Prevents file from locking
            image.DecodePixelWidth = decodePixelWidth;
            // OnLoad makes EndInit read the whole stream into memory, so callers can dispose the
            // stream as soon as this returns.
            image.CacheOption = BitmapCacheOption.OnLoad;

            //We've seen some people have failures importing scan proofs and have determined it's because of their ICC color profiles
            //So this is a workaround to bypass the error that'd prevent it from showing the image
            if (ignoreColorProfile)
            {
                image.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
            }

            // StreamSource must be set before EndInit, which performs the decode and throws on bad
            // data.
            image.StreamSource = streamSource;
            image.EndInit();
            return image;
        }
        
        #endregion Private Methods

        #region Public Methods

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        public BitmapImage CreateImage(byte[] imageData, int decodePixelWidth = 0)
        {
            var image = CreateImageOnMainThread(imageData, decodePixelWidth);
            return image;
        }

        public BitmapImage CreateImage(string filePath, int decodePixelWidth = 0)
        {
            var image = CreateImageOnMainThread(filePath, decodePixelWidth);
            return image;
        }

        /// <summary>
        /// Returns false only when decoding fails; encoding or file-write errors still throw. An
        /// existing file at filePath is overwritten.
        /// </summary>
        public bool CreateImageToPath(byte[] imageData, string filePath, int decodePixelWidth = 0)
        {
            var image = CreateImageOnMainThread(imageData, decodePixelWidth);

            if (image == null)
            {
                return false;
            }

            // Freezing makes the bitmap read-only and usable from threads other than the one that
            // created it, so the encoder below can read it after the dispatch returns.
            image = _dispatcherWrapper.SafeDispatch(() =>
            {
                image.Freeze();
                return image;
            });

            //Create a TIFF encoder to save with LZW compression support
            var encoder = new TiffBitmapEncoder();

            //Add the bitmap frame rather than the bitmap source
            encoder.Frames.Add(BitmapFrame.Create(image));

            using (Stream fileStream = _fileUtility.OpenWriteFileStream(filePath))
            {
                encoder.Save(fileStream);
            }
            return true;
        }

        public BitmapFrame CreateIcon(string filePath)
        {
            return _dispatcherWrapper.SafeDispatch(() =>
            {
                try
                {
                    // The Uri is built inside the try, so an invalid path is also logged and gives
                    // null.
                    var bitmapFrame = BitmapFrame.Create(new Uri(filePath));
                    return bitmapFrame;
                } catch (Exception ex)
                {
                    _logger.ErrorFormat("Error loading icon from [{0}]:{1}{2}", filePath, Environment.NewLine, ex);
                    return null;
                }
            });
        }

        public BitmapFrame CreateIcon(BitmapSource imageSource)
        {
            return _dispatcherWrapper.SafeDispatch(() =>
            {
                try
                {
                    var bitmapFrame = BitmapFrame.Create(imageSource);
                    return bitmapFrame;
                } catch (Exception ex)
                {
                    _logger.ErrorFormat("Error loading icon from image source:{0}{1}", Environment.NewLine, ex);
                    return null;
                }
            });
        }

        /// <summary>
        /// Shows the image at native size only when both sides are strictly below the limit: 100×80
        /// with a limit of 128 gives None, while 128×50 gives Uniform. Width and Height are in
        /// device-independent units, and a null image gives Uniform.
        /// </summary>
        public Stretch DetermineStretch(BitmapSource image, double maxWidthHeight)
        {
            if (image != null && (image.Width < maxWidthHeight && image.Height < maxWidthHeight))
            {
                return Stretch.None;
            }

            return Stretch.Uniform;
        }

        public byte[] ConvertImageToBmpData(BitmapSource image)
        {
            var encoder = new BmpBitmapEncoder();
            return ConvertImageToBytes(image, encoder);
        }

        public byte[] ConvertImageToJpegData(BitmapSource image)
        {
            var encoder = new JpegBitmapEncoder();
            return ConvertImageToBytes(image, encoder);
        }

        public byte[] ConvertImageToPngData(BitmapSource image)
        {
            var encoder = new PngBitmapEncoder();
            return ConvertImageToBytes(image, encoder);
        }

        public byte[] ConvertImageToTiffData(BitmapSource image)
        {
            var encoder = new TiffBitmapEncoder();
            return ConvertImageToBytes(image, encoder);
        }

        /// <summary>
        /// Each public converter passes in a new encoder, since a BitmapEncoder can be saved only
        /// once; the resulting bytes hold a single frame.
        /// </summary>
        private static byte[] ConvertImageToBytes(BitmapSource image, BitmapEncoder encoder)
        {
            encoder.Frames.Add(BitmapFrame.Create(image));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                var bytes = stream.ToArray();
                return bytes;
            }
        }
        #region Legacy Icon functions

        public Icon ConvertToLegacyIcon(BitmapSource image, int iconWidth, int iconHeight)
        {
            // The stream is left open, because a System.Drawing.Bitmap built from a stream needs
            // that stream for the bitmap's lifetime.
            var memoryStream = new MemoryStream();
            var pngBitmapEncoder = new PngBitmapEncoder();

            var resizedbitmap = ResizeBitmap(image, iconWidth, iconHeight);

            pngBitmapEncoder.Frames.Add(BitmapFrame.Create(resizedbitmap));   // Create frame from bitmap
            pngBitmapEncoder.Save(memoryStream);

            var bitmap = new System.Drawing.Bitmap(memoryStream);
            return Icon.FromHandle(bitmap.GetHicon());
        }

        public BitmapSource ConvertToBitmapSource(Icon image)
        {
            // GetHbitmap creates a GDI bitmap whose pixels are copied into the WPF source;
            // DeleteObject then frees that GDI handle.
            var hBitmap = image.ToBitmap().GetHbitmap();
            BitmapSource bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            DeleteObject(hBitmap);
            return bitmapSource;
        }

        public Icon IconFromExecutable(string pathToExecutable)
        {
            // Null or empty gives null; a path to a missing file makes ExtractAssociatedIcon
            // throw.
            if (string.IsNullOrEmpty(pathToExecutable))
            {
                return null;
            }
            var icon = Icon.ExtractAssociatedIcon(pathToExecutable);
            return icon ?? null;
        }

        #endregion Legacy Icon functions

        /// <summary>
        /// Scale factors are target size over source size; for example, 256×256 to 32×32 gives
        /// 0.125 on both axes. Source sizes are in device-independent units, so they equal pixels
        /// only at 96 DPI.
        /// </summary>
        public static BitmapSource ResizeBitmap(BitmapSource source, int nWidth, int nHeight)
        {
            var resizedImage = new TransformedBitmap(
                source,
                new ScaleTransform(nWidth/source.Width, nHeight/source.Height, 0, 0));
            return resizedImage;
        }

        #endregion Public Methods

        #region Member Variables
        #endregion  Member Variables
        
        /// <summary>
        /// Set once by the constructor; used for dispatching, for debug and error logging, and for
        /// opening file streams.
        /// </summary>
        private readonly IDispatcherWrapper _dispatcherWrapper;
        private readonly ILogger _logger;
        private readonly IFileUtility _fileUtility;
    }
}
