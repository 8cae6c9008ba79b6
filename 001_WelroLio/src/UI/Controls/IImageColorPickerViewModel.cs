/*
 * Exposes the image that a picker view model extracts colors from, alongside palette selection
 * tracking.
 */
using System.Windows.Media;

using WelroLio.UI.Models;

namespace WelroLio.UI.Controls
{
    public interface IImageColorPickerViewModel : IPaletteSelectionTrackingViewModelBase
    {
        ImageSource ColorExtractionImage { get; }
    }
}
