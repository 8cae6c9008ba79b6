/*
 * Describes a palette cover view model: the cover image, plus an image color extraction mode with
 * its own active flag, title, close command and embedded view.
 */
using System.Windows.Input;
using System.Windows.Media;

using WelroLio.UI.Core;
using WelroLio.UI.Models;

namespace WelroLio.UI.Controls
{
    public interface IPaletteCoverViewModel : IPaletteSelectionTrackingViewModelBase
    {
        ImageSource PaletteCoverImage { get; }
        bool IsImageColorExtractionActive { get; }
        string ImageColorExtractionTitle { get; }
        ICommand CloseImageColorExtractionCommand { get; }
        IFrameworkElement ImageColorExtractionView { get; }
    }
}
