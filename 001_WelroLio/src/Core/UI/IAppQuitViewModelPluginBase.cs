/*
 * Exposes a single WPF command for quitting.
 */
using System.Windows.Input;

namespace WelroLio.Core.UI
{
    public interface IAppQuitViewModelPluginBase
    {
	    ICommand QuitCommand { get; }
    }
}
