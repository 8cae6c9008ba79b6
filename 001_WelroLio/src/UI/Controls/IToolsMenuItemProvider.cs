using System.Windows.Controls;

namespace WelroLio.UI.Controls
{
    /// <summary>
    /// An optional plug-in that adds a menu item to the main window's tools menu.
    /// </summary>
    public interface IToolsMenuItemProvider
    {
        MenuItem MenuItem { get; }
    }
}
