/*
 * Shows folder, colour, file-open and file-save pickers from Windows Forms, plus WPF yes/no and
 * message prompts, and returns null (false for messages) when the user cancels. The pickers are
 * created and shown directly on the calling thread. Every prompt goes through ShowPromptDialog,
 * which runs on the UI dispatcher through the base class's _dispatcherWrapper. ShowPromptDialog
 * uses the styled PromptDialog when the application resources hold the ToolWindow style and a
 * plain MessageBox otherwise. Overloads without an owner take one from the base class's
 * GetNewWindowOwner. Save paths are cleaned and finished through the injected IFilePathChecker.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using log4net;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;
using WelroLio.UI.Dialogs;
using Color = System.Windows.Media.Color;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;

namespace WelroLio.Core.UI
{
    /// <summary>
    /// Pops up dialogs.
    /// </summary>
    [InjectedSingleton]
    public class DialogShower : DialogShowerBase, IDialogShower
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Read once when the type initialises, so later changes to the logging configuration don't
        /// switch the error logging below on or off.
        /// </summary>
        private static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;

        // This dictionary corresponds with the resources defined in Application.xaml
        private const string StyleNameToVerify = "ToolWindow";

        /// <summary>
        /// Used only by ShowFileSaveDialog, to clean the suggested name and to process the chosen
        /// path.
        /// </summary>
        private readonly IFilePathChecker _filePathChecker;

        public DialogShower(IDispatcherWrapper dispatcherWrapper, IFilePathChecker filePathChecker) : base(dispatcherWrapper)
        {
            _filePathChecker = filePathChecker;
        }
        public string ShowFolderBrowserDialog(string description)
        {
            return ShowFolderBrowserDialog(description, false, null);
        }

        public string ShowFolderBrowserDialog(string description, string initialPath)
        {
            return ShowFolderBrowserDialog(description, true, initialPath);
        }

        /// <summary>
        /// Shared by both public overloads. The flag, not a null check, decides whether
        /// SelectedPath is preset, so the two-argument overload presets even a null path. Returns
        /// the chosen folder, or null when the dialog ends with anything but OK.
        /// </summary>
        private static string ShowFolderBrowserDialog(string description, bool useInitialPath, string initialPath)
        {
            var fbd = new FolderBrowserDialog
            {
                Description = description,
            };
            if (useInitialPath)
                fbd.SelectedPath = initialPath;
            if (fbd.ShowDialog() == DialogResult.OK)
                return fbd.SelectedPath;
            return null;
        }

        public Color? ShowColorDialog(Color initialColor)
        {
            var dlg = new ColorDialog
            {
                Color = System.Drawing.Color.FromArgb(initialColor.R, initialColor.G, initialColor.B),
                FullOpen = true
            };
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // The WPF colour is rebuilt component by component from the Windows Forms one,
                // alpha included.
                return Color.FromArgb(dlg.Color.A, dlg.Color.R, dlg.Color.G, dlg.Color.B);
            }
            return null;
        }

        public string[] ShowFileOpenDialog(string dialogTitle, string fileFilter, bool allowMultiSelect, int defaultFilterIndex)
        {
            return ShowFileOpenDialog(dialogTitle, fileFilter, allowMultiSelect, defaultFilterIndex, false, null);
        }

        public string[] ShowFileOpenDialog(string dialogTitle, string fileFilter, bool allowMultiSelect,
            int defaultFilterIndex,
            string initialDirectory)
        {
            return ShowFileOpenDialog(dialogTitle, fileFilter, allowMultiSelect, defaultFilterIndex, true,
                initialDirectory);
        }

        /// <summary>
        /// CheckFileExists and ValidateNames make the dialog itself reject missing files and
        /// invalid names. FileNames holds every selection and is a one-element array when
        /// multiselect is off. Cancelling yields null.
        /// </summary>
        private static string[] ShowFileOpenDialog(string dialogTitle, string fileFilter, bool allowMultiSelect, int defaultFilterIndex,
            bool useInitialDirectory, string initialDirectory)
        {
            var dialog = new OpenFileDialog
                             {
                                 CheckFileExists = true,
                                 Filter = fileFilter,
                                 FilterIndex = defaultFilterIndex,
                                 Multiselect = allowMultiSelect,
                                 Title = dialogTitle,
                                 ValidateNames = true
                             };
            if (useInitialDirectory)
                dialog.InitialDirectory = initialDirectory;
            if (DialogResult.OK == dialog.ShowDialog())
                return dialog.FileNames;
            return null;
        }

        public FileSaveDialogResult ShowFileSaveDialog(string dialogTitle, string fileFilter,
                                                        string defaultFileName, int defaultFilterIndex)
        {
            // The suggested name is passed through the path checker before the dialog shows it.
            string filePath = _filePathChecker.GetPathWithoutSpecialChars(defaultFileName);
            var dialog = new SaveFileDialog
            {
                AddExtension = true,
                FileName = filePath,
                Filter = fileFilter,
                FilterIndex = defaultFilterIndex,
                SupportMultiDottedExtensions = true,
                Title = dialogTitle,
                ValidateNames = true
            };
            if (DialogResult.OK == dialog.ShowDialog())
            {
                // The checker receives the chosen name together with the filter string and the
                // index the user left selected. Its result, not dialog.FileName, is returned
                // alongside that index.
                string chosenPath = _filePathChecker.EnsureDialogPathEndsWithExtension
                    (dialog.FileName, dialog.Filter, dialog.FilterIndex);
                return new FileSaveDialogResult(chosenPath, dialog.FilterIndex);
            }
            return null;
        }

        /// <summary>
        /// Takes the owner from GetNewWindowOwner as it comes, with no visibility check.
        /// </summary>
        public bool? ShowYesNoDialog(string caption, string text, MessageBoxImage icon)
        {
            return ShowPromptDialog(GetNewWindowOwner(), caption, text, MessageBoxButton.YesNo, icon);
        }

        /// <summary>
        /// An explicit owner, including null, is used directly with no lookup.
        /// </summary>
        public bool? ShowYesNoDialog(Window owner, string caption, string text, MessageBoxImage icon)
        {
            return ShowPromptDialog(owner, caption, text, MessageBoxButton.YesNo, icon);
        }

        private bool? ShowPromptDialog(Window ownerWindow, string caption, string text, MessageBoxButton dialogButtonMode, MessageBoxImage dialogImage)
        {
            // The ToolWindow style decides which kind of prompt is shown. Without it, the plain
            // MessageBox below is shown and its result is mapped by ConvertMessageBoxResult.
            if (Application.Current.Resources.Contains(StyleNameToVerify))
            {
                return _dispatcherWrapper.SafeDispatch(() =>
                {
                    PromptDialog promptDialog;
                    // If building the dialog throws InvalidOperationException while an owner is
                    // set, the error is logged and the whole prompt is retried with no owner. The
                    // retry runs inside this dispatched call. With no owner the exception is
                    // rethrown, so there is at most one retry.
                    try
                    {
                        promptDialog = new PromptDialog
                        {
                            DialogButtonMode = dialogButtonMode,
                            DialogImage = dialogImage,
                            Owner = ownerWindow,
                            Text = text,
                            Title = caption
                        };
                    }
                    catch (InvalidOperationException e)
                    {
                        if (null != ownerWindow)
                        {
                            if (IsLogErrorEnabled)
                                Log.ErrorFormat("Error showing styled prompt dialog:{0}{1}", Environment.NewLine, e);
                            return ShowPromptDialog(null, caption, text, dialogButtonMode, dialogImage);
                        }
                        throw;
                    }
                    promptDialog.ShowDialog();
                    return promptDialog.DialogResult;
                });
            }
            MessageBoxResult messageBoxResult = _dispatcherWrapper.SafeDispatch(() =>
                MessageBox.Show(ownerWindow, text, caption, dialogButtonMode, dialogImage));
            return ConvertMessageBoxResult(messageBoxResult);
        }

        /// <summary>
        /// Maps None to null, OK and Yes to true, Cancel and No to false; any other value throws
        /// ArgumentOutOfRangeException. For example, a YesNo box closed with No yields false.
        /// </summary>
        private static bool? ConvertMessageBoxResult(MessageBoxResult messageBoxResult)
        {
            switch (messageBoxResult)
            {
                case MessageBoxResult.None:
                    return null;
                case MessageBoxResult.OK:
                case MessageBoxResult.Yes:
                    return true;
                case MessageBoxResult.Cancel:
                case MessageBoxResult.No:
                    return false;
                // ReSharper disable RedundantCaseLabel
                default:
                    throw new ArgumentOutOfRangeException("messageBoxResult");
                // ReSharper restore RedundantCaseLabel
            }
        }

        public bool ShowMessageDialog(string caption, string text, MessageBoxImage icon)
        {
            // An owner found by GetNewWindowOwner that is not visible is discarded, so the message
            // then shows without an owner.
            var owner = GetNewWindowOwner();
            if (null != owner && !owner.IsVisible)
                owner = null;
            // Only an explicit true counts as success; false and null both return false.
            bool? ok = ShowPromptDialog(owner, caption, text, MessageBoxButton.OK, icon);
            // ReSharper disable RedundantBoolCompare
            return (true == ok);
            // ReSharper restore RedundantBoolCompare
        }

        public bool ShowMessageDialog(Window ownerWindow, string caption, string text, MessageBoxImage icon)
        {
            // Use this signature (false for allowNullOwnerWindow) to go through the other overload
            // and apply the extra checks.
            return ShowMessageDialog(ownerWindow, false, caption, text, icon);
        }

        /// <summary>
        /// A null owner is kept only when allowNullOwnerWindow is true. Otherwise the call goes to
        /// the owner-less overload, which looks up an owner and checks that it is visible.
        /// </summary>
        public bool ShowMessageDialog(Window ownerWindow, bool allowNullOwnerWindow, string caption, string text, MessageBoxImage icon)
        {
            if (null == ownerWindow && !allowNullOwnerWindow)
                return ShowMessageDialog(caption, text, icon);
            bool? ok = ShowPromptDialog(ownerWindow, caption, text, MessageBoxButton.OK, icon);
            // ReSharper disable RedundantBoolCompare
            return (true == ok);
            // ReSharper restore RedundantBoolCompare
        }
    }
}
