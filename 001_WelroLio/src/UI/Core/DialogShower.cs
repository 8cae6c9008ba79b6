/*
 * Shows file open, folder, colour and file save dialogs and message boxes, and returns null or
 * false when the user cancels or no owner window is available. Every dialog except the colour
 * picker publishes the modal-dialog event through FireShowingModalDialogEvent before it is shown.
 * The file and folder dialogs are built and shown inside a SafeDispatch callback that writes the
 * result into a captured local, which the method then returns. Every message box goes through the
 * private ShowPromptDialog, which needs an owner window and converts the MessageBoxResult to a
 * nullable bool.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using MessageBox = System.Windows.MessageBox;
using WelroLio.Core.Config;
using WelroLio.Core.Events;
using WelroLio.Core.ImportExport;
using WelroLio.Properties;
namespace WelroLio.UI.Core {
    [InjectedSingleton]
    public class DialogShower : DialogShowerBase, IDialogShower {
        private readonly IFilePathChecker _filePathChecker;
        public DialogShower(
            IDispatcherWrapper dispatcherWrapper,
            IEventAggregatorWrapper eventAggregator,
            IFilePathChecker filePathChecker) : base(dispatcherWrapper, eventAggregator)
        {
            _filePathChecker = filePathChecker;
        }

        /// <summary>
        /// Returns every selected path (a single element when multiselect is off), or null if the
        /// dialog is cancelled.
        /// </summary>
        public string[] ShowFileOpenDialog(string dialogTitle, string fileFilter = null, int defaultFilterIndex = -1, bool allowMultiSelect = false, string initialDirectory = null)  {
            string[] selectedFilePaths = null;
            _dispatcherWrapper.SafeDispatch(() => {
                var dialog = new Microsoft.Win32.OpenFileDialog {
                    CheckFileExists = true,
                    Multiselect = allowMultiSelect,
                    Title = dialogTitle,
                    ValidateNames = true
                };
                if (fileFilter != null) {
                    dialog.Filter = fileFilter;
                }
                // -1 keeps the dialog's own default filter; any other value is used as the 1-based
                // filter index.
                if (defaultFilterIndex != -1) {
                    dialog.FilterIndex = defaultFilterIndex;
                }
                if (initialDirectory != null) {
                    dialog.InitialDirectory = initialDirectory;
                }
                FireShowingModalDialogEvent();
                var result = dialog.ShowDialog();
                // ShowDialog returns a nullable bool; only true counts as a choice, so false and
                // null both leave the result null.
                if (result == true) {
                    selectedFilePaths = dialog.FileNames;
                }
            });
            return selectedFilePaths;
        }
        public string ShowFolderOpenDialog(string userInstructions, string defaultPath = null) {
            string selectedPath = null;
            _dispatcherWrapper.SafeDispatch(() => {
                // The WinForms dialog is disposed by the using block once its result has been
                // read.
                using (var dialog = new FolderBrowserDialog())
                {
                    dialog.Description = userInstructions;
                    dialog.ShowNewFolderButton = true;
                    if (defaultPath != null)
                    {
                        dialog.SelectedPath = defaultPath;
                    }
                    FireShowingModalDialogEvent();
                    var dialogResult = dialog.ShowDialog();
                    // Only OK returns a path; any other result returns null.
                    if (dialogResult == DialogResult.OK)
                    {
                        selectedPath = dialog.SelectedPath;
                    }
                }
            });
            return selectedPath;
        }
        public System.Windows.Media.Color? ShowColorDialog(System.Windows.Media.Color initialColor)
        {
            // The System.Drawing colour is built from red, green and blue alone, so the dialog
            // starts with an opaque colour.
            var dlg = new ColorDialog
            {
                Color = System.Drawing.Color.FromArgb(initialColor.R, initialColor.G, initialColor.B),
                FullOpen = true
            };
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // The chosen colour comes back as a WPF colour carrying the dialog colour's alpha.
                return System.Windows.Media.Color.FromArgb(dlg.Color.A, dlg.Color.R, dlg.Color.G, dlg.Color.B);
            }
            return null;
        }
        public FileSaveDialogResult ShowFileSaveDialog(string dialogTitle, string fileFilter, string defaultFileName,
            int defaultFilterIndex) {
            // Special characters in the suggested name are substituted before the dialog shows it.
            var checkedDefaultFileName = _filePathChecker.GetNameWithSubstitutedSpecialChars(defaultFileName);
            FileSaveDialogResult result = null;
            _dispatcherWrapper.SafeDispatch(() => {
                var dialog = new Microsoft.Win32.SaveFileDialog {
                                                            AddExtension = true,
                                                            FileName = checkedDefaultFileName,
                                                            Filter = fileFilter,
                                                            FilterIndex = defaultFilterIndex,
                                                            Title = dialogTitle,
                                                            ValidateNames = true
                                                        };
                FireShowingModalDialogEvent();
                var dialogResult = dialog.ShowDialog();
                if (dialogResult == true) {
                    // The chosen path is adjusted to end with the selected filter's extension and
                    // is returned with that filter index.
                    var fixedPath = _filePathChecker.EnsureDialogPathEndsWithExtension(dialog.FileName, dialog.Filter, dialog.FilterIndex);
                    result = new FileSaveDialogResult(fixedPath, dialog.FilterIndex);
                }
            });
            return result;
        }
        public bool? ShowYesNoDialog(string caption, string text, MessageBoxImage icon) {
            return ShowPromptDialog(GetNewWindowOwner(), caption, text, MessageBoxButton.YesNo, icon);
        }
        public bool? ShowYesNoDialog(Window owner, string caption, string text, MessageBoxImage icon) {
            return ShowPromptDialog(owner, caption, text, MessageBoxButton.YesNo, icon);
        }
        public bool? ShowYesNoCancelDialog(string caption, string text, MessageBoxImage icon) {
            return ShowPromptDialog(GetNewWindowOwner(), caption, text, MessageBoxButton.YesNoCancel, icon);
        }
        private bool? ShowPromptDialog(Window ownerWindow, string caption, string text, MessageBoxButton dialogButtonMode, MessageBoxImage dialogImage) {
            // Without an owner, nothing is shown, no event is raised and the result is null.
            if (ownerWindow == null) {
                return null;
            }
            FireShowingModalDialogEvent();
            // The box is shown inside SafeDispatch, and its result is returned from the callback.
            var result = _dispatcherWrapper.SafeDispatch(() => MessageBox.Show(ownerWindow, text, caption, dialogButtonMode, dialogImage));
            return ConvertMessageBoxResult(result);
        }
        /// <summary>
        /// OK and Yes map to true, Cancel and No map to false, and None maps to null; any other
        /// value throws.
        /// </summary>
        private static bool? ConvertMessageBoxResult(MessageBoxResult messageBoxResult) {
            switch (messageBoxResult) {
                case MessageBoxResult.None:
                    return null;
                case MessageBoxResult.OK:
                case MessageBoxResult.Yes:
                    return true;
                case MessageBoxResult.Cancel:
                case MessageBoxResult.No:
                    return false;
                default:
                    throw new ArgumentOutOfRangeException("messageBoxResult");
            }
        }
        public bool ShowMessageDialog(string caption, string text, MessageBoxImage icon) {
            var owner = GetNewWindowOwner();
            // A hidden main window counts as no owner. For example, if the main window is hidden,
            // ShowPromptDialog gets null, returns null without showing anything, and this method
            // returns false.
            if (owner != null && !owner.IsVisible) {
                owner = null;
            }
            var result = ShowPromptDialog(owner, caption, text, MessageBoxButton.OK, icon);
            // Only an OK result gives true.
            return result == true;
        }
        public bool ShowMessageDialog(Window ownerWindow, string caption, string text, MessageBoxImage icon) {
            return ShowMessageDialog(ownerWindow, false, caption, text, icon);
        }
        public bool ShowMessageDialog(Window ownerWindow, bool allowNullOwnerWindow, string caption, string text, MessageBoxImage icon) {
            // A null owner falls back to the main window unless allowNullOwnerWindow is set. If it
            // is set, the null owner goes to ShowPromptDialog, which shows nothing and leads to
            // false.
            if (ownerWindow == null && !allowNullOwnerWindow) {
                return ShowMessageDialog(caption, text, icon);
            }
            var result = ShowPromptDialog(ownerWindow, caption, text, MessageBoxButton.OK, icon);
            return result == true;
        }
        public void ShowErrorDialog(string text, Window ownerWindow = null) {
            if (ownerWindow == null) {
                // The Hand image is the standard error icon.
                ShowMessageDialog(Resources.Error, text, MessageBoxImage.Hand);
            }
            else
            {
                ShowMessageDialog(ownerWindow, Resources.Error, text, MessageBoxImage.Hand);
            }
        }
    }
}
