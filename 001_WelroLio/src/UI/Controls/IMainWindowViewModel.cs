/*
 * Exposes the activate-function text and the tools plugin MenuItem.
 */
using System.Windows.Controls;

namespace WelroLio.UI.Controls
{
    public interface IMainWindowViewModel
    {
        string ActivateFunctionText { get; }

        MenuItem ToolsPluginMenuItem { get; }
    }
}
