/*
 * A modal prompt window with a message, an optional image, optional text input, a "do not show
 * again" checkbox and one or two buttons. The dependency properties below hold the texts and
 * visibility flags that the window's markup binds to. The outcome ends up in
 * CancellableDialogResult. A button handler sets it from which button was pressed and whether the
 * first button is visible. OnClosing fills it in when the window closes without a button. Callers
 * read it and IsDoNotShowAgainOptionSelected once the dialog has closed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WelroLio.UI.Core;

namespace WelroLio.UI.Views
{
    /// <summary>
    /// Interaction logic for PromptDialog.xaml
    /// </summary>
    public partial class PromptDialog: Window, IWindow
    {
        public PromptDialog()
        {
            InitializeComponent();
            // Focusing the input on load lets the user type straight away.
            Loaded += OnLoaded;
            Closing += OnClosing;
        }

        private void OnLoaded(Object sender, RoutedEventArgs e)
        {
            _inputText.Focus();
        }

        public bool? CancellableDialogResult { get; set; } // True if have to press first button, false if press other button, null if cancelled the dialog.
        /// <summary>
        /// Set by the button handlers before closing starts, so OnClosing does not overwrite the
        /// result they choose.
        /// </summary>
        private bool _buttonClicked;

        private void OnClosing(Object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!_buttonClicked) // Press Esc or X (Close) button.
            {
                // With two buttons, closing without a button counts as cancelled (null). With only
                // the second button shown, it counts as true, the same result that clicking that
                // button gives.
                CancellableDialogResult = IsButton1Visible ? (bool?)null : true;
            }
        }

        #region DependencyProperty

        /// <summary>
        /// Each property here wraps a dependency property registered without a default, so booleans
        /// start false and strings null. IsButton1Visible is the one exception and starts true.
        /// </summary>
        public static readonly DependencyProperty PromptImageProperty =
            DependencyProperty.Register("PromptImage", typeof(ImageSource), typeof(PromptDialog));

        public ImageSource PromptImage
        {
            get { return (ImageSource)GetValue(PromptImageProperty); }
            set { SetValue(PromptImageProperty, value); }
        }

        public static readonly DependencyProperty PromptProperty =
            DependencyProperty.Register("Prompt", typeof(String), typeof(PromptDialog));

        public String Prompt
        {
            get { return (String)GetValue(PromptProperty); }
            set { SetValue(PromptProperty, value); }
        }

        public static readonly DependencyProperty IsInputTextVisibleProperty =
            DependencyProperty.Register("IsInputTextVisible", typeof(Boolean), typeof(PromptDialog));

        public Boolean IsInputTextVisible
        {
            get { return (Boolean)GetValue(IsInputTextVisibleProperty); }
            set { SetValue(IsInputTextVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsDoNotShowAgainOptionVisibleProperty =
            DependencyProperty.Register("IsDoNotShowAgainOptionVisible", typeof(Boolean), typeof(PromptDialog));

        public Boolean IsDoNotShowAgainOptionVisible
        {
            get { return (Boolean)GetValue(IsDoNotShowAgainOptionVisibleProperty); }
            set { SetValue(IsDoNotShowAgainOptionVisibleProperty, value); }
        }

        public static readonly DependencyProperty CheckBoxTextProperty =
            DependencyProperty.Register("CheckBoxText", typeof(String), typeof(PromptDialog));

        public String CheckBoxText
        {
            get { return (String)GetValue(CheckBoxTextProperty); }
            set { SetValue(CheckBoxTextProperty, value); }
        }

        public static readonly DependencyProperty IsCheckBoxCheckedProperty=
            DependencyProperty.Register("IsCheckBoxChecked", typeof(Boolean), typeof(PromptDialog));

        public Boolean IsCheckBoxChecked
        {
            get { return (Boolean)GetValue(IsCheckBoxCheckedProperty); }
            set { SetValue(IsCheckBoxCheckedProperty, value); }
        }

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(String), typeof(PromptDialog));

        public String Text
        {
            get { return (String)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static readonly DependencyProperty Button1TextProperty =
            DependencyProperty.Register("Button1Text", typeof(String), typeof(PromptDialog));

        public String Button1Text
        {
            get { return (String)GetValue(Button1TextProperty); }
            set { SetValue(Button1TextProperty, value); }
        }

        public static readonly DependencyProperty IsButton1VisibleProperty =
            DependencyProperty.Register("IsButton1Visible", typeof(Boolean), typeof(PromptDialog), new FrameworkPropertyMetadata(true));

        public Boolean IsButton1Visible
        {
            get { return (Boolean)GetValue(IsButton1VisibleProperty); }
            set { SetValue(IsButton1VisibleProperty, value); }
        }

        public static readonly DependencyProperty Button2TextProperty =
            DependencyProperty.Register("Button2Text", typeof(String), typeof(PromptDialog));

        public String Button2Text
        {
            get { return (String)GetValue(Button2TextProperty); }
            set { SetValue(Button2TextProperty, value); }
        }

        #endregion

        // UI EventHandler (Controller) -----------------------------------------------------------------------------------------
        private void OnTextChanged(Object sender, TextChangedEventArgs e)
        {
            // Runs on every edit, so the first button is disabled whenever the input is empty.
            _button1.IsEnabled = !String.IsNullOrEmpty(_inputText.Text);
        }

        private void OnButton1Click(Object sender, RoutedEventArgs e)
        {
            // The flag must be set before DialogResult, because setting DialogResult on a window
            // shown with ShowDialog closes it and raises Closing at once.
            _buttonClicked = true;
            // The first button is normally visible, so this gives true.
            DialogResult = IsButton1Visible;
            CancellableDialogResult = DialogResult;
            Close();
        }

        private void OnButton2Click(Object sender, RoutedEventArgs e)
        {
            _buttonClicked = true;
            // With two buttons the second one means false. When it is the only button shown, it
            // means true, matching how OnClosing treats Esc in that case.
            DialogResult = !IsButton1Visible;
            CancellableDialogResult = DialogResult;
            Close();
        }

        public Boolean IsDoNotShowAgainOptionSelected
        {
            // An unchecked checkbox gives false, and so does a null IsChecked, which is the
            // indeterminate state.
            get { return _isDoNotShowAgainOption.IsChecked.GetValueOrDefault(); }
        }
    }
}
