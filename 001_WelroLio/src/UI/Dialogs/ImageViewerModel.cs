/*
 * Backs an image viewer dialog: it picks the color of the pixel under a point given as fractions
 * of the image size, and it computes zoom limits and scroll offsets. Pixels are copied out of the
 * item's bitmap once and then reused. Each pick replaces the single color in a private palette.
 * That palette's bridge setting follows the source item's palette through a PropertyChanged
 * subscription, which OnDispose removes. Color changes are announced for both Color and ColorName.
 */
namespace WelroLio.UI.Dialogs
{
    using System;
    using System.ComponentModel;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using WelroLio.Core.Config;
    using WelroLio.Core.ColorObjectSupport;
    using WelroLio.Core.ColorObjects;
    using WelroLio.Core.ItemObjects;
    using WelroLio.Core.StateTrackers;
    using log4net;
    using Properties;
    using WelroLio.Core;
    using Color = WelroLio.Core.ColorObjects.Color;

    [InjectedSingleton]
    public class ImageViewerModel : DisposableBase, IImageViewerModel
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly bool IsLogDebugEnabled = Log.IsDebugEnabled;
        
        private readonly IColorFactory _colorFactory;
        private readonly IAppLevelModel _appLevelModel;

        /// <summary>
        /// Holds at most the most recently picked color; its bridge setting is copied from the
        /// source palette at construction and again whenever that palette reports BridgeToItem
        /// changed.
        /// </summary>
        private readonly Palette _extractedColorPalette;
        
        private readonly ImagePaletteItem _imagePaletteItem;
        /// <summary>
        /// Filled on the first read of PixelArray and kept afterwards, so later picks read the
        /// cached bytes instead of the bitmap.
        /// </summary>
        private byte[] _pixelArray;

        /// <summary>
        /// These four values are for 72 DPI; DetermineZoomValues multiplies the zoom limits and the
        /// tick step by the image DPI divided by DefaultDpi.
        /// </summary>
        public const double MinZoomFactor = 1.0;
        public const double MaxZoomFactor = 5.0;
        public const double DefaultDpi = 72.0;
        public const double TickFrequency = 0.25;

        public ImageViewerModel(ImagePaletteItem imagePaletteItem, IColorFactory colorFactory, IAppLevelModel appLevelModel)
        {
            _imagePaletteItem = imagePaletteItem;
            _colorFactory = colorFactory;
            _appLevelModel = appLevelModel;

            _extractedColorPalette = new Palette();

            Palette sourceImagePalette = (Palette)_imagePaletteItem.Palette;
            _extractedColorPalette.SetBridgeToItem(sourceImagePalette.BridgeToItem, true);

            // An event subscription keeps this model reachable from the source palette, so
            // OnDispose must remove the handler again.
            sourceImagePalette.PropertyChanged += ImagePaletteOnPropertyChanged;
        }

        protected override void OnDispose()
        {
            ((Palette)_imagePaletteItem.Palette).PropertyChanged -= ImagePaletteOnPropertyChanged;
        }

        private void ImagePaletteOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BridgeToItem")
            {
                _extractedColorPalette.SetBridgeToItem(_imagePaletteItem.Palette.BridgeToItem, true);
            }
        }

        public ImagePaletteItem ImagePaletteItem { get { return _imagePaletteItem; } }

        public BitmapImage Image { get { return _imagePaletteItem.Image; } }

        public string ImageName { get { return _imagePaletteItem.Name; } }

        private byte[] PixelArray
        {
            get
            {
                if (_pixelArray == null)
                {
                    int stride = ImageStride;
                    int totalSize = stride * Image.PixelHeight;
                    _pixelArray = new byte[totalSize];
                    Image.CopyPixels(_pixelArray, stride, 0);
                }
                return _pixelArray;
            }
        }
        
        private int ImageStride
        {
            get
            {
                // Bits per row rounded up to whole bytes: 5 pixels at 1 bit give (5 + 7) / 8 = 1
                // byte, and 3 pixels at 24 bits give (72 + 7) / 8 = 9.
                return (Image.PixelWidth * Image.Format.BitsPerPixel + 7) / 8;
            }
        }

        public Color Color { get; private set; }
        public bool HasColor { get { return Color != null; } }

        public string ColorName
        {
            get
            {
                if (Color != null)
                {
                    return Color.DisplayName;
                }
                // When nothing has been picked, a resource text for no selection is shown instead
                // of a color name.
                return Resources.ImageViewerModel_No_Selection;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public void UpdateColorFromCoords(double percentX, double percentY)
        {
            System.Windows.Media.PixelFormat format = Image.Format;

            // Capping at 0.99 keeps a fraction of 1.0 inside the image: with a width of 200, 1.0
            // becomes pixel 198 rather than 200, which would be one past the last column.
            int pixelX = ((int)(Math.Min(percentX, 0.99) * Image.PixelWidth));
            int pixelY = ((int)(Math.Min(percentY, 0.99) * Image.PixelHeight));

            // Row start plus whole bytes per pixel; for a 200-pixel-wide 32-bit image the stride
            // is 800, so pixel (10, 2) starts at 2 * 800 + 10 * 4 = 1640.
            int offset = (pixelY * ImageStride) + (pixelX * (format.BitsPerPixel / 8));

            // Formats of 24 bits or more are read as blue, green, red byte order; smaller formats
            // reuse the first byte for all three channels, giving a gray, unless an 8-bit image
            // has a palette, in which case the byte is looked up in it.
            bool hasAlpha = (format.BitsPerPixel >= 24);

            byte red = (hasAlpha) ? PixelArray[offset + 2] : PixelArray[offset];
            byte green = (hasAlpha) ? PixelArray[offset + 1] : PixelArray[offset];
            byte blue = PixelArray[offset];
            if (format.BitsPerPixel == 8 && Image.Palette != null)
            {
                var paletteColor = Image.Palette.Colors[PixelArray[offset]];
                red = paletteColor.R;
                green = paletteColor.G;
                blue = paletteColor.B;
            }

            Color = _colorFactory.CreateFromSrgb(ColorValueGenerated.No, red, green, blue);
            Color.AllowOneTimeZenviraCrossReference = true;

            // Clearing first leaves the extracted palette holding exactly the picked color.
            _extractedColorPalette.Colors.Clear();
            _extractedColorPalette.Colors.Add(Color);

            if (IsLogDebugEnabled) Log.DebugFormat("Found pixel {0} for rgb: {1}, {2}, {3}", Color.Name, red, green, blue);

            NotifyChanged("Color");
            NotifyChanged("ColorName");
        }

        public void ResetColor()
        {
            // Only Color is cleared; the extracted palette keeps the last picked color until the
            // next pick.
            Color = null;
            NotifyChanged("Color");
            NotifyChanged("ColorName");
        }

        public void GetScrollOffsetsForZoom(double oldZoomFactor, double newZoomFactor, double viewportWidth,
            double viewportHeight, double scrollHorizontalOffset, double scrollVerticalOffset,
            out double newScrollHorizontalOffset, out double newScrollVerticalOffset)
        {
            double halfViewportWidth = viewportWidth / 2.0;
            double halfViewportHeight = viewportHeight / 2.0;

            double absoluteCenterX = scrollHorizontalOffset + halfViewportWidth;
            double absoluteCenterY = scrollVerticalOffset + halfViewportHeight;

            // The point at the viewport center stays at the center: a viewport 400 wide at offset
            // 100 has its center at 300, zooming from 1 to 2 moves that to 600, and the new offset
            // is 400.
            double scale = newZoomFactor / oldZoomFactor;

            double newAbsoluteCenterX = absoluteCenterX * scale;
            double newAbsoluteCenterY = absoluteCenterY * scale;

            // Raising each center to at least half the viewport keeps the resulting offsets from
            // going below zero, for example when zooming out near the top-left corner.
            newAbsoluteCenterX = Math.Max(newAbsoluteCenterX, halfViewportWidth);
            newAbsoluteCenterY = Math.Max(newAbsoluteCenterY, halfViewportHeight);

            newScrollHorizontalOffset = newAbsoluteCenterX - halfViewportWidth;
            newScrollVerticalOffset = newAbsoluteCenterY - halfViewportHeight;
        }

        public ZoomSliderValues DetermineZoomValues(double imageScrollerWidth, double imageScrollerHeight, double imageWidth,
            double imageHeight, double imageDpiX, double imageDpiY, double currentZoomValue, bool keepCurrentZoomValue)
        {
            ZoomSliderValues retVal = new ZoomSliderValues();

            double dpiXFactor = imageDpiX / DefaultDpi;
            double dpiYFactor = imageDpiY / DefaultDpi;

            // The smaller axis factor is used for everything: an image at 144 by 72 DPI gives 1.0,
            // while 144 by 144 gives 2.0, which makes the range 2 to 10 with ticks of 0.5.
            double dpiFactor = Math.Min(dpiXFactor, dpiYFactor);

            double minZoom = MinZoomFactor * dpiFactor;
            double maxZoom = MaxZoomFactor * dpiFactor;

            retVal.TickFrequency = TickFrequency * dpiFactor;

            double scaleX = imageScrollerWidth / imageWidth;
            double scaleY = imageScrollerHeight / imageHeight;

            // minZoom is included, so the fit scale never exceeds the minimum zoom: an 800 by 600
            // image in a 400 by 300 scroller at 72 DPI gives 0.5, while a small image that would
            // fit at 3.0 gets 1.0.
            double scaleToFitImage = Math.Min(Math.Min(scaleX, scaleY), minZoom);

            // scaleToFitImage is at most minZoom, which is at most maxZoom for a positive DPI
            // factor, so these two lines give MinZoomValue = scaleToFitImage and MaxZoomValue =
            // maxZoom.
            retVal.MinZoomValue = Math.Min(scaleToFitImage, minZoom);

            retVal.MaxZoomValue = Math.Max(scaleToFitImage, maxZoom);

            if (keepCurrentZoomValue)
            {
                // Clamps the current zoom into the new range, so a resize that widens the range
                // keeps the user's zoom, while one that narrows it pulls the zoom to the nearest
                // limit.
                retVal.ZoomValue = Math.Min(Math.Max(currentZoomValue, retVal.MinZoomValue), retVal.MaxZoomValue);
            }
            else
            {
                // Otherwise the view starts at the fit scale, which is also the lowest slider
                // value.
                retVal.ZoomValue = scaleToFitImage;
            }

            return retVal;
        }

        public string ColorDragInstructions
        {
            get { return _appLevelModel.ColorDragInstructions; }
        }
    }

    /// <summary>
    /// Plain result holder that DetermineZoomValues fills for the zoom slider.
    /// </summary>
    public class ZoomSliderValues
    {
        public double MinZoomValue { get; set; }
        public double ZoomValue { get; set; }
        public double MaxZoomValue { get; set; }
        public double TickFrequency { get; set; }
    }
}
