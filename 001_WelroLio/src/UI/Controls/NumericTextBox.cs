/*
 * Attached properties that turn a plain TextBox into a clamped, formatted decimal input. Changing
 * any of the properties hooks the box's focus and text events. While the user types, out-of-range
 * values are clamped and extra decimals are trimmed. On focus loss the text is clamped again and
 * reformatted with FormatMask. If the text does not parse, the text saved when focus arrived is
 * put back. Only the Decimal mode is handled, and every other mode makes the handlers throw, so
 * Mode must be set to Decimal on any box that uses these properties.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WelroLio.UI.Controls
{
    public abstract class NumericTextBox
    {
        /// <summary>
        /// Holds the text the box had when it gained focus, so that unparsable input can be rolled
        /// back on focus loss.
        /// </summary>
        private static readonly DependencyProperty OriginalValueProperty
            = DependencyProperty.RegisterAttached("OriginalValue", typeof(String), typeof(NumericTextBox));

        public static readonly DependencyProperty ModeProperty
            = DependencyProperty.RegisterAttached("Mode", typeof(NumericTextBoxModes), typeof(NumericTextBox),
                                new UIPropertyMetadata(NumericTextBoxModes.NotSet, OnAnyPropertyChanged));

        /// <summary>
        /// The default mask "{0:0.##}" keeps at most two decimals and drops trailing zeros, so 3.10
        /// shows as "3.1".
        /// </summary>
        public static readonly DependencyProperty FormatMaskProperty
            = DependencyProperty.RegisterAttached("FormatMask", typeof(string), typeof(NumericTextBox),
                                new UIPropertyMetadata("{0:0.##}", OnAnyPropertyChanged));

        public static readonly DependencyProperty MinValueProperty
            = DependencyProperty.RegisterAttached("MinValue", typeof(decimal), typeof(NumericTextBox),
                                new UIPropertyMetadata(decimal.MinValue, OnAnyPropertyChanged));

        public static readonly DependencyProperty MaxValueProperty
            = DependencyProperty.RegisterAttached("MaxValue", typeof(decimal), typeof(NumericTextBox),
                                new UIPropertyMetadata(decimal.MaxValue, OnAnyPropertyChanged));

        private static string GetOriginalValue(DependencyObject obj)
        {
            return (string)obj.GetValue(OriginalValueProperty);
        }

        private static void SetOriginalValue(DependencyObject obj, string value)
        {
            obj.SetValue(OriginalValueProperty, value);
        }

        public static NumericTextBoxModes GetMode(DependencyObject obj)
        {
            return (NumericTextBoxModes)obj.GetValue(ModeProperty);
        }

        public static void SetMode(DependencyObject obj, NumericTextBoxModes value)
        {
            obj.SetValue(ModeProperty, value);
        }

        /// <summary>
        /// Every attached property shares this callback, so setting any one of them wires the box
        /// up.
        /// </summary>
        private static void OnAnyPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var textBox = (TextBox)o;
            RegisterTextBoxEvents(textBox);
        }

        private static void RegisterTextBoxEvents(TextBox textBox)
        {
            // Each handler is removed before it is added, so repeated property changes never
            // attach a handler twice.
            textBox.GotKeyboardFocus -= OnGotKeyboardFocus;
            textBox.TextChanged -= OnTextChanged;
            textBox.LostKeyboardFocus -= OnLostKeyboardFocus;

            textBox.GotKeyboardFocus += OnGotKeyboardFocus;
            textBox.TextChanged += OnTextChanged;
            textBox.LostKeyboardFocus += OnLostKeyboardFocus;

            // Formatting right away makes text that was already in the box conform to the new
            // limits or mask.
            if (GetMode(textBox) != NumericTextBoxModes.NotSet)
            {
                ApplyFormattingRules(textBox);
            }
        }

        public static string GetFormatMask(DependencyObject obj)
        {
            return (string)obj.GetValue(FormatMaskProperty);
        }

        public static void SetFormatMask(DependencyObject obj, string value)
        {
            obj.SetValue(FormatMaskProperty, value);
        }

        public static decimal GetMinValue(DependencyObject obj)
        {
            return (decimal)obj.GetValue(MinValueProperty);
        }

        public static void SetMinValue(DependencyObject obj, decimal value)
        {
            obj.SetValue(MinValueProperty, value);
        }

        public static decimal GetMaxValue(DependencyObject obj)
        {
            return (decimal)obj.GetValue(MaxValueProperty);
        }

        public static void SetMaxValue(DependencyObject obj, decimal value)
        {
            obj.SetValue(MaxValueProperty, value);
        }

        private static void OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var textBox = (TextBox)e.NewFocus;
            SetOriginalValue(textBox, textBox.Text);
        }

        private static void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = (TextBox)sender;
            switch (GetMode(textBox))
            {
                case NumericTextBoxModes.Decimal:
                    // Text ending in the culture's decimal separator, such as "12.", is left alone
                    // so the user can go on typing decimals.
                    if (textBox.Text.EndsWith(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))
                    {
                        return;
                    }

                    decimal dc;
                    // Partial or invalid input, such as "-" or "", is left as typed and handled on
                    // focus loss.
                    if (!decimal.TryParse(textBox.Text, out dc))
                    {
                        return;
                    }

                    var minDc = GetMinValue(textBox);
                    // Values below the minimum that further digits cannot raise are clamped at
                    // once; others are left for the focus-loss pass. For example, with MinValue 0,
                    // typing "-5" becomes "0".
                    if (dc < minDc && dc < 0)
                    {
                        dc = minDc;
                        textBox.Text = dc.ToString();
                        return;
                    }

                    var maxDc = GetMaxValue(textBox);
                    // A value above the maximum is clamped at once: with MaxValue 100, typing
                    // "150" becomes "100". Setting Text raises this handler again, and that pass
                    // finds the value in range.
                    if (dc > maxDc)
                    {
                        dc = maxDc;
                        textBox.Text = dc.ToString();
                        return;
                    }

                    var formattedText = string.Format(GetFormatMask(textBox), dc);
                    // The text is rewritten only when formatting shortens it. With the default
                    // mask, "1.234" becomes "1.23" and the caret moves to the end.
                    if (formattedText.Length < textBox.Text.Length)
                    {
                        textBox.Text = formattedText;
                        textBox.Select(textBox.Text.Length, 0);
                    }
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private static void OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var textBox = (TextBox)e.OldFocus;
            ApplyFormattingRules(textBox);
        }

        /// <summary>
        /// Used both on focus loss and when a property changes. It clamps to both bounds and then
        /// applies the mask. For example, with MinValue 0 and MaxValue 10, "12.345" becomes "10"
        /// and "-3" becomes "0".
        /// </summary>
        private static void ApplyFormattingRules(TextBox textBox)
        {
            switch (GetMode(textBox))
            {
                case NumericTextBoxModes.Decimal:
                    decimal dc;
                    if (!decimal.TryParse(textBox.Text, out dc))
                    {
                        // Restores the text captured when focus arrived. This discards an edit
                        // that does not parse.
                        textBox.Text = GetOriginalValue(textBox);
                        return;
                    }

                    var minDc = GetMinValue(textBox);
                    if (dc < minDc)
                    {
                        dc = minDc;
                    }

                    var maxDc = GetMaxValue(textBox);
                    if (dc > maxDc)
                    {
                        dc = maxDc;
                    }

                    textBox.Text = string.Format(GetFormatMask(textBox), dc);
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
