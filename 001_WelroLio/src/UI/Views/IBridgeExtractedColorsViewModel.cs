using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Models;
using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
    /// <summary>
    /// View model that extracts colours from an image and shows a preview and the resulting
    /// palette.
    /// </summary>
    public interface IBridgeExtractedColorsViewModel : IViewReferencingModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Starts the extraction work; the file path, raw bytes and decoded image describe the same
        /// source, and the custom names and user-context palette values label the result.
        /// </summary>
        void ConfigureAndStartWorkFor(string filePath, byte[] fileData, BitmapImage image,
                                      string customPaletteName, string customBridgeToItemName,
                                      IModelContext modelContext,
                                      string userContextPaletteId, string userContextPaletteName);

        /// <summary>
        /// May be Null if not available. Image is returned as a Freezed/Thread-Safe instance.
        /// </summary>
        ImageSource PreviewImage { get; }
    
        /// <summary>
        /// May be Null if not available.
        /// </summary>
        IPalette ExtractedPalette { get; }
    }
}
