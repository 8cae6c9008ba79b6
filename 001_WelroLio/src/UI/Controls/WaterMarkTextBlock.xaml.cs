/*
 * Code-behind for a text input with a watermark: it declares the bindable text, watermark,
 * wrapping and padding dependency properties, and lets callers move keyboard focus into the inner
 * _textBox element.
 */
using System.Windows;
using System.Windows.Controls;

namespace WelroLio.UI.Controls
{
    // http://www.codeproject.com/Articles/118009/A-WaterMark-TextBlock-using-C-and-WPF
    public partial class WaterMarkTextBlock
    {
        #region Dependency Properties

        /// <summary>
        /// Defaults to an empty string and binds two-way by default, so a binding written without a
        /// Mode also pushes changes back to its source.
        /// </summary>
        public static readonly DependencyProperty TextWaterMarkProperty = DependencyProperty.Register("TextWaterMark",
            typeof(string), typeof(WaterMarkTextBlock),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// AddOwner reuses TextBox's property identifier and default metadata instead of
        /// registering a new property. SearchControl attaches its DependencyPropertyDescriptor to
        /// this identifier.
        /// </summary>
        public static readonly DependencyProperty TextProperty = TextBox.TextProperty.AddOwner(typeof(WaterMarkTextBlock));

        public static readonly DependencyProperty TextWrappingProperty = TextBox.TextWrappingProperty.AddOwner(typeof(WaterMarkTextBlock));

        /// <summary>
        /// The default padding is 4 on the left and bottom and 0 on the top and right (Thickness
        /// order: left, top, right, bottom).
        /// </summary>
        public static readonly DependencyProperty TextPaddingProperty = DependencyProperty.Register("TextPadding",
            typeof(Thickness), typeof(WaterMarkTextBlock), new PropertyMetadata(new Thickness(4, 0, 0, 4)));

        #endregion Dependency Properties

        #region Properties

        public string TextWaterMark
        {
            get { return (string)GetValue(TextWaterMarkProperty); }
            set { SetValue(TextWaterMarkProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public TextWrapping TextWrapping
        {
            get { return (TextWrapping)GetValue(TextWrappingProperty); }
            set { SetValue(TextWrappingProperty, value); }
        }

        public Thickness TextPadding
        {
            get { return (Thickness)GetValue(TextPaddingProperty); }
            set { SetValue(TextPaddingProperty, value); }
        }

        #endregion Properties

        #region Construction

        public WaterMarkTextBlock()
        {
            InitializeComponent();
        }

        #endregion Construction

        #region Support

        public void SetFocus()
        {
            // Focuses the inner text box rather than this control, so typed keys go straight into
            // it.
            _textBox.Focus();
        }

        #endregion Support
    }
}
