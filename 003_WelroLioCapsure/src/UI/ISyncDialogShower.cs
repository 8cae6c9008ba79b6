/*
 * Shows and hides four dialog views: settings, error, registration prompt and sync confirm prompt.
 * The two prompt views are backed by checkbox prompt view models exposed here.
 */
using WelroLio.UI.Dialogs;

namespace WelroLio.Capsure.UI
{
    public interface ISyncDialogShower
    {
        void ShowSettingsView();
        void HideSettingsView();

        void ShowErrorView();
        void HideErrorView();

        void ShowRegistrationPromptView();
        void HideRegistrationPromptView();
        ICheckboxPromptViewModel RegistrationPromptViewModel { get; }

        void ShowSyncConfirmPromptView();
        void HideSyncConfirmPromptView();
        ICheckboxPromptViewModel SyncConfirmPromptViewModel { get; }
    }
}
