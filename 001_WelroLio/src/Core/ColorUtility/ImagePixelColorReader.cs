/*
 * Reads the colour of one pixel of a WPF BitmapImage at a point given as fractions of the width
 * and height, and returns it as an RGB colour value. The pixels are copied once, on first access,
 * into a byte array of stride times height. Every later lookup reads from that array.
 */
using System.Windows.Media.Imaging;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.ColorUtility
{
    public class ImagePixelColorReader : IImagePixelColorReader
    {
        private readonly BitmapImage _image;
        private readonly IColorValueFactory _colorValueFactory;

        private byte[] _pixelArray;

        public ImagePixelColorReader(BitmapImage image, IColorValueFactory colorValueFactory)
        {
            _image = image;
            _colorValueFactory = colorValueFactory;
        }

        public BitmapImage Image { get { return _image; } }

        private byte[] PixelArray
        {
            get
            {
                if (_pixelArray == null)
                {
                    int stride = ImageStride;
                    int arraySize = stride * Image.PixelHeight;
                    _pixelArray = new byte[arraySize];
                    Image.CopyPixels(_pixelArray, stride, 0);
                }
                return _pixelArray;
            }
        }

        private int ImageStride
        {
            // Bytes per row without padding, e.g. 100 pixels at 32 bits per pixel gives 400.
            get { return Image.PixelWidth * Image.Format.BitsPerPixel / 8; }
        }

        public IColorValueRgb GenerateColorFromCoors(double percentX, double percentY)
        {
            var pixelFormat = Image.Format;
            // percentX of 1.0 would point one past the last column, so x is clamped: width 200
            // gives 200, clamped to 199.
            int x = System.Math.Min((int) (percentX*Image.PixelWidth), Image.PixelWidth - 1);
            // percentY is capped at 0.99 before scaling, e.g. height 100 and percentY 1.0 give row
            // 99.
            int y = (int) (System.Math.Min(percentY, 0.99)*Image.PixelHeight);

            int startIndex = y*ImageStride + x*(pixelFormat.BitsPerPixel/8);
            // Formats of 24 bits or more are read as blue, green, red in byte order; smaller
            // formats take the pixel's first byte for all three channels.
            var isPixelForamtWith3Bytes = pixelFormat.BitsPerPixel >= 24;
            byte red = isPixelForamtWith3Bytes ? PixelArray[startIndex + 2] : PixelArray[startIndex];
            byte green = isPixelForamtWith3Bytes ? PixelArray[startIndex + 1] : PixelArray[startIndex];
            byte blue = (PixelArray[startIndex]);

            var colorValueRgb = _colorValueFactory.CreateRgb(ColorValueGenerated.No, red, green, blue);
            return colorValueRgb;
        }
    }
}
