/*
 * Implements the timed sync dialog interface by forwarding each call unchanged to the injected
 * dialog shower and returning its result.
 */
using System.Windows;
using WelroLio.Core.Config;
using WelroLio.UI.Core;

namespace WelroLio.Capsure.UI
{
    /// <summary>
    /// The sync screen's message, question and file dialogs, shown through the program's dialog shower.
    /// </summary>
    [InjectedSingleton]
    public class TimedSyncDialogShower : ITimedSyncDialogShower
    {
        private readonly IDialogShower _dialogShower;

        public TimedSyncDialogShower(IDialogShower dialogShower)
        {
            _dialogShower = dialogShower;
        }

        public bool? ShowTopMostYesNoDialog(string caption, string text, MessageBoxImage icon)
        {
            // Passes on the nullable result as given, so a null answer from the shower comes back
            // null here.
            return _dialogShower.ShowYesNoDialog(caption, text, icon);
        }

        public bool ShowTopMostMessageDialog(string caption, string text, MessageBoxImage icon)
        {
            return _dialogShower.ShowMessageDialog(caption, text, icon);
        }

        public FileSaveDialogResult ShowTopMostFileSaveDialog(string dialogTitle, string fileFilter, string defaultFileName, int defaultFilterIndex)
        {
            return _dialogShower.ShowFileSaveDialog(dialogTitle, fileFilter, defaultFileName, defaultFilterIndex);
        }

        public string[] ShowTopMostFileOpenDialog(string dialogTitle, string fileFilter, bool allowMultiSelect, int defaultFilterIndex)
        {
            // The shower takes the filter index before the multi-select flag, the reverse of this
            // method's own parameter order.
            return _dialogShower.ShowFileOpenDialog(dialogTitle, fileFilter, defaultFilterIndex, allowMultiSelect);
        }
    }
}
