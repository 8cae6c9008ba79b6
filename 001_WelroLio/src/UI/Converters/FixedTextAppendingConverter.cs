using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;

namespace WelroLio.UI.Converters
{
    public class FixedTextAppendingConverter : IValueConverter
    {
        public FixedTextAppendingConverter()
        {
            PrependText = string.Empty;
            AppendText = string.Empty;
        }

        public string PrependText { get; set; }

        public bool WhitespaceBeforeAppendText { get; set; }

        public string AppendText { get; set; }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var builder = new StringBuilder();
            // PrependText and AppendText go through AppendFormat with no arguments, so a literal brace must be
            // doubled and a placeholder such as {0} throws FormatException.
            builder.AppendFormat(PrependText);
            // The value must be a string; other types fail the cast, and null appends
            // nothing.
            builder.Append((string)value);
            // Two line breaks, which leaves one blank line between the value and AppendText.
            if (WhitespaceBeforeAppendText)
            {
                builder.Append(Environment.NewLine);
                builder.Append(Environment.NewLine);
            }
            builder.AppendFormat(AppendText);
            return builder.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
