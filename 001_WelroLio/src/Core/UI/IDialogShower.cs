/*
 * Declares UI prompts that return plain values: folder paths as strings, a nullable WPF color,
 * arrays of chosen file names, a FileSaveDialogResult, nullable yes/no answers and a bool from
 * message boxes. Several overloads add an initial path, an initial directory or an owner Window,
 * and the last message overload adds an allowNullOwnerWindow flag.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace WelroLio.Core.UI
{
    public interface IDialogShower
    {
        string ShowFolderBrowserDialog(string description);
        string ShowFolderBrowserDialog(string description, string initialPath);
        Nullable<Color> ShowColorDialog(Color initialColor);
        string[] ShowFileOpenDialog(string dialogTitle, String fileFilter, bool allowMultiSelect, int defaultFilterIndex);
        string[] ShowFileOpenDialog(string dialogTitle, String fileFilter, bool allowMultiSelect, int defaultFilterIndex, string initialDirectory);
        FileSaveDialogResult ShowFileSaveDialog(string dialogTitle, String fileFilter, String defaultFileName, int defaultFilterIndex);
        /// <summary>
        /// Nullable&lt;bool&gt; gives three outcomes: true, false, or no value.
        /// </summary>
        Nullable<bool> ShowYesNoDialog(string caption, string text, MessageBoxImage icon);
        Nullable<bool> ShowYesNoDialog(Window owner, string caption, string text, MessageBoxImage icon);

        bool ShowMessageDialog(string caption, string text, MessageBoxImage icon);
        bool ShowMessageDialog(Window ownerWindow, string caption, string text, MessageBoxImage icon);
        bool ShowMessageDialog(Window ownerWindow, bool allowNullOwnerWindow, string caption, string text, MessageBoxImage icon);
    }
}
