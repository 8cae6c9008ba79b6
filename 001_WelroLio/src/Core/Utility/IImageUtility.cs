/*
 * Builds WPF bitmaps and icons from bytes or files, and encodes a BitmapSource to BMP, JPEG, PNG
 * or TIFF bytes. It also converts icons between WPF BitmapSource and System.Drawing.Icon.
 */
using System.Drawing;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WelroLio.Core.Utility
{
	/*=========================================================================*/

	public interface IImageUtility
	{
		/// <summary>
		/// decodePixelWidth defaults to 0 in both CreateImage overloads and in CreateImageToPath.
		/// </summary>
		BitmapImage CreateImage(byte[] imageData, int decodePixelWidth = 0);
		BitmapImage CreateImage(string filePath, int decodePixelWidth = 0);
		bool CreateImageToPath(byte[] imageData, string filePath, int decodePixelWidth = 0);
		BitmapFrame CreateIcon(string filePath);
		BitmapFrame CreateIcon(BitmapSource imageSource);
		Stretch DetermineStretch(BitmapSource image, double maxWidthHeight);
		byte[] ConvertImageToBmpData(BitmapSource image);
		byte[] ConvertImageToJpegData(BitmapSource image);
		byte[] ConvertImageToPngData(BitmapSource image);
		byte[] ConvertImageToTiffData(BitmapSource image);
		/// <summary>
		/// System.Drawing.Icon is IDisposable, so callers dispose the icons returned here and by
		/// IconFromExecutable.
		/// </summary>
		Icon ConvertToLegacyIcon(BitmapSource image, int iconWidth, int iconHeight);
		BitmapSource ConvertToBitmapSource(Icon image);
		Icon IconFromExecutable(string pathToExecutable);
	}
}
