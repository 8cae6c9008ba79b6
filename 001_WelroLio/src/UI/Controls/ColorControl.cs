using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WelroLio.Core.ColorObjects;

namespace WelroLio.UI.Controls
{
    /// <summary>
    /// A single colour chip: draws its IColor data context as a rounded rectangle in the colour's
    /// display RGB values.
    /// </summary>
    public class ColorControl : Control
    {
        public static readonly DependencyProperty ColorCornerRadiusProperty =
            DependencyProperty.Register("ColorCornerRadius", typeof(double), typeof(ColorControl),
                                        new FrameworkPropertyMetadata(10.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public ColorControl()
        {
            DataContextChanged += (sender, e) => InvalidateVisual();
        }

        public double ColorCornerRadius
        {
            get { return (double)GetValue(ColorCornerRadiusProperty); }
            set { SetValue(ColorCornerRadiusProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // A data context that is not a colour, or a colour with no display values, draws nothing.
            var color = DataContext as IColor;
            var displayRgb = color != null && color.DisplayColorValues != null ? color.DisplayColorValues.DisplayRgb : null;
            if (displayRgb == null)
            {
                return;
            }

            var brush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(displayRgb.R, displayRgb.G, displayRgb.B));
            drawingContext.DrawRoundedRectangle(brush, null, new Rect(RenderSize), ColorCornerRadius, ColorCornerRadius);
        }
    }
}
