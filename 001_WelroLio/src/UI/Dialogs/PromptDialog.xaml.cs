/*
 * Shows a modal prompt whose button layout and error icon follow the DialogButtonMode and
 * DialogImage properties. Each setter stores its value and then updates the named controls from
 * the XAML, so these properties can only be set after InitializeComponent has run. Clicking the
 * first button sets DialogResult to true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WelroLio.Properties;

namespace WelroLio.UI.Dialogs
{
    public partial class PromptDialog : SkinnedToolWindow
    {
        /// <summary>
        /// The TextBox Text property is reused through AddOwner, so the dialog's Text gets that
        /// property's metadata and can be bound like a text box's text.
        /// </summary>
        public static DependencyProperty TextProperty = TextBox.TextProperty.AddOwner(typeof (PromptDialog));

        /// <summary>
        /// These defaults are assigned without calling the Change methods, so the buttons and icon
        /// keep their XAML state until a setter runs.
        /// </summary>
        private MessageBoxButton _dialogButtonMode = MessageBoxButton.YesNo;
        private MessageBoxImage _dialogImage = MessageBoxImage.Hand;

        public PromptDialog()
        {
            InitializeComponent();
        }

        public string Text
        {
            get { return (string) GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window that was opened with ShowDialog, and ShowDialog
            // then returns true.
            DialogResult = true;
        }

        public MessageBoxButton DialogButtonMode
        {
            get { return _dialogButtonMode; }
            set
            {
                _dialogButtonMode = value;
                ChangeDialogBasedOnButtonMode();
            }
        }

        private void ChangeDialogBasedOnButtonMode()
        {
            // OK relabels the first button and collapses the second. YesNo restores both buttons.
            // OKCancel, YesNoCancel and any other value throw after the new mode has already been
            // stored.
            switch (DialogButtonMode)
            {
                case MessageBoxButton.OK:
                    _yesButton.Content = Properties.Resources.PromptDialog_OK;
                    _noButton.Visibility = Visibility.Collapsed;
                    break;
                case MessageBoxButton.YesNo:
                    _yesButton.Content = Properties.Resources.PromptDialog_Yes;
                    _noButton.Visibility = Visibility.Visible;
                    break;
                default:
                    throw new ApplicationException("Unsupported DialogButtonMode.");
            }
        }

        public MessageBoxImage DialogImage
        {
            get { return _dialogImage; }
            set
            {
                _dialogImage = value;
                ChangeDialogBasedOnImage();
            }
        }

        private void ChangeDialogBasedOnImage()
        {
            // Hand shares its value with Error and Stop, and Exclamation shares its value with
            // Warning, so all four show the error icon. Every other image hides it.
            switch (DialogImage)
            {
                case MessageBoxImage.Hand:
                case MessageBoxImage.Exclamation:
                    _errorIcon.Visibility = Visibility.Visible;
                    break;
                default:
                    _errorIcon.Visibility = Visibility.Collapsed;
                    break;
            }
        }
    }
}
