using System.Windows.Media;
using System.Windows.Input;
using WelroLio.UI.Models;

namespace WelroLio.UI.Views
{
    public interface IAboutBoxViewModel : IViewReferencingModel
    {
        /// <summary>
        /// Read-only values for display; the three commands below open external links.
        /// </summary>
        ImageSource AppLogo { get; }
        string AppTitle { get; }
        string VersionText { get; }
        string CopyrightText { get; }

        ICommand LaunchPcmUrl { get; }
        ICommand LaunchZenviraLiveUrl { get; }
        ICommand LaunchZenviraUrl { get; }
    }
}
