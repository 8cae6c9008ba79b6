/*
 * Wraps common shell dialogs: file open, folder pick, file save, yes/no and yes/no/cancel
 * questions, messages, errors and color choice.
 */
using System.Windows;

namespace WelroLio.UI.Core
{
    public interface IDialogShower
    {
        /// <summary>
        /// Returns an array because allowMultiSelect can permit several files; the
        /// defaultFilterIndex default is -1.
        /// </summary>
        string[] ShowFileOpenDialog(string dialogTitle, string fileFilter = null, int defaultFilterIndex = -1, bool allowMultiSelect = false, string initialDirectory = null);
        string ShowFolderOpenDialog(string userInstructions, string defaultPath = null);
        FileSaveDialogResult ShowFileSaveDialog(string dialogTitle, string fileFilter, string defaultFileName, int defaultFilterIndex);
        bool? ShowYesNoDialog(string caption, string text, MessageBoxImage icon);
        bool? ShowYesNoDialog(Window owner, string caption, string text, MessageBoxImage icon);
        bool? ShowYesNoCancelDialog(string caption, string text, MessageBoxImage icon);
        bool ShowMessageDialog(string caption, string text, MessageBoxImage icon);
        bool ShowMessageDialog(Window ownerWindow, string caption, string text, MessageBoxImage icon);
        /// <summary>
        /// Adds a flag saying whether a null owner window is accepted.
        /// </summary>
        bool ShowMessageDialog(Window ownerWindow, bool allowNullOwnerWindow, string caption, string text, MessageBoxImage icon);
        void ShowErrorDialog(string text, Window ownerWindow = null);
        /// <summary>
        /// Returns a nullable color, which leaves room for no selection.
        /// </summary>
        System.Windows.Media.Color? ShowColorDialog(System.Windows.Media.Color initialColor);
    }
}
