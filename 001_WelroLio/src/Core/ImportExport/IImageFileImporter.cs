/*
 * Two-step image import: ReadImageDataFromFile yields the raw bytes and the decoded image, which
 * ImportPaletteFromImage then turns into a palette.
 */
using WelroLio.Core.ColorObjects;
using System.Windows.Media.Imaging;

namespace WelroLio.Core.ImportExport
{
    public interface IImageFileImporter
    {
        void ReadImageDataFromFile(string filePath, out byte[] fileData, out BitmapImage image);
        IPalette ImportPaletteFromImage(string filePath, byte[] fileData, BitmapImage image, string customPaletteName, string customBridgeToItemName);
    }
}
