using System;
using System.Windows;
using System.Windows.Controls;

namespace WelroLio.UI.Dialogs
{
    /// <summary>
    /// Error dialog which will show up when an unknown exception occurs
    /// </summary>
    public partial class ErrorDialog
    {
        public ErrorDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        ///   Show the error dialog with the given exception
        /// </summary>
        /// <param name = "exc">the exception to show</param>
        public void ShowDialog(Exception exc)
        {
            // ToString gives the type, message, stack trace and inner exceptions, so the whole
            // chain is shown and copied.
            _errorText.Text = exc.ToString();
            // Modal: this call returns only once the dialog is closed.
            ShowDialog();
        }

        private void OnCopyClick(object sender, RoutedEventArgs e)
        {
            // Copies the text as it is shown now, including any edits made in the text box.
            Clipboard.SetText(_errorText.Text);
        }
    }
}
