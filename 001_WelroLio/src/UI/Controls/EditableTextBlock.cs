/*
 * Replaces its Content with a new read-only TextBlock or a new TextBox each time IsInEditMode
 * changes, and both are bound back to this control's Text. Entering edit mode saves the current
 * text so Escape can restore it. Enter, Escape and loss of keyboard focus all set IsInEditMode to
 * false, and the change callback then switches back to the TextBlock.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace WelroLio.UI.Controls
{
    /// <summary>
    /// Shows Text in a TextBlock, or in a TextBox while IsInEditMode is set, for renaming items in
    /// place. Enter or leaving the box ends the edit and keeps the text; Escape ends it and restores
    /// the text it had before.
    /// </summary>
    public class EditableTextBlock : ContentControl
    {
        /// <summary>
        /// Two-way by default, so text typed in the box flows back to whatever Text is bound to.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(EditableTextBlock),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Also two-way by default, so leaving edit mode by key or by focus loss reaches a bound
        /// view model.
        /// </summary>
        public static readonly DependencyProperty IsInEditModeProperty =
            DependencyProperty.Register("IsInEditMode", typeof(bool), typeof(EditableTextBlock),
                                        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsInEditModeChanged));

        /// <summary>
        /// Text as it was when the TextBox was created; only Escape reads it.
        /// </summary>
        private string _textBeforeEdit;

        public EditableTextBlock()
        {
            ShowTextBlock();
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public bool IsInEditMode
        {
            get { return (bool)GetValue(IsInEditModeProperty); }
            set { SetValue(IsInEditModeProperty, value); }
        }

        private static void OnIsInEditModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editableTextBlock = (EditableTextBlock)d;
            if ((bool)e.NewValue)
            {
                editableTextBlock.ShowTextBox();
            }
            else
            {
                editableTextBlock.ShowTextBlock();
            }
        }

        private void ShowTextBlock()
        {
            var textBlock = new TextBlock();
            textBlock.SetBinding(TextBlock.TextProperty, new Binding("Text") { Source = this });
            Content = textBlock;
        }

        private void ShowTextBox()
        {
            _textBeforeEdit = Text;
            var textBox = new TextBox();
            // PropertyChanged pushes every keystroke into Text at once, not only on focus loss,
            // which is why Escape needs the saved copy.
            textBox.SetBinding(TextBox.TextProperty, new Binding("Text") { Source = this, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            textBox.KeyDown += OnTextBoxKeyDown;
            textBox.LostKeyboardFocus += (sender, e) => IsInEditMode = false;
            // Focus and select-all wait for Loaded, because the box cannot take focus before it is
            // in the visual tree.
            textBox.Loaded += (sender, e) =>
                                  {
                                      textBox.Focus();
                                      textBox.SelectAll();
                                  };
            Content = textBox;
        }

        private void OnTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                IsInEditMode = false;
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                // Text is restored before edit mode ends, so the TextBlock that replaces the box
                // shows the old text.
                Text = _textBeforeEdit;
                IsInEditMode = false;
                e.Handled = true;
            }
        }
    }
}
