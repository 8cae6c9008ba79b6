/*
 * A user control exposes CursorFill as a brush dependency property so XAML can set, style or bind
 * the cursor's fill; its value is stored in the property system, not in a field.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WelroLio.UI.Controls
{
    /// <summary>
    /// Interaction logic for ColorCursorControl.xaml
    /// </summary>
    public partial class ColorCursorControl : UserControl
    {
        public ColorCursorControl()
        {
            InitializeComponent();
        }

        public Brush CursorFill
        {
            get { return (Brush) GetValue(CursorFillProperty); }
            set { SetValue(CursorFillProperty, value); }
        }

        /// <summary>
        /// Unset, the fill is red; AffectsRender redraws the control whenever the brush changes.
        /// </summary>
        public static readonly DependencyProperty CursorFillProperty =
            DependencyProperty.Register("CursorFill", typeof (Brush), typeof (ColorCursorControl), new FrameworkPropertyMetadata(Brushes.Red, FrameworkPropertyMetadataOptions.AffectsRender));
    }
}
