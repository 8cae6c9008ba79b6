using System.Windows.Input;

namespace WelroLio.UI.Core
{
    /// <summary>
    /// Quits the application, after asking any quit plug-in.
    /// </summary>
    public interface IAppQuitViewModel
    {
        ICommand QuitCommand { get; }
    }
}
