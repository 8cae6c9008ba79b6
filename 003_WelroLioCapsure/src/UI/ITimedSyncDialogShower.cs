/*
 * Declares a contract for showing top-most dialogs (a yes/no question, a message, a file save
 * picker and a file open picker), each returning the user's answer to the caller.
 */
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using System.Windows;

namespace WelroLio.Capsure.UI {

    public interface ITimedSyncDialogShower {
        /// <summary>
        /// The nullable result allows a third outcome beside yes and no.
        /// </summary>
        bool? ShowTopMostYesNoDialog(string caption, string text, MessageBoxImage icon);

        bool ShowTopMostMessageDialog(string caption, string text, MessageBoxImage icon);

        FileSaveDialogResult ShowTopMostFileSaveDialog(string dialogTitle, string fileFilter, string defaultFileName, int defaultFilterIndex);

        string[] ShowTopMostFileOpenDialog(string dialogTitle, string fileFilter, bool allowMultiSelect, int defaultFilterIndex);
    }

}
