/*
 * Read-only update prompt state (title, availability, status message and both versions as
 * strings), with confirm and cancel commands.
 */
using System.Windows.Input;

namespace WelroLio.UI.Dialogs
{
    public interface IAppUpdatePromptViewModel
    {
        string Title { get; }

        bool IsUpdateAvailable { get; }
        string UpdateStatusMessage { get; }
        string CurrentVersion { get; }
        string LatestVersion { get; }

        ICommand ConfirmCommand { get; }
        ICommand CancelCommand { get; }
    }
}
