/*
 * Draws a callout balloon, a rounded box with a triangular pointer on the side given by the
 * BalloonOrientation dependency property. The constructor and the property's change callback both
 * set Padding through PaddingFor. OnRender computes the box and triangle from the current size and
 * orientation. A change to the property therefore re-pads the content and, through AffectsRender,
 * redraws it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WelroLio.UI.Controls
{
    /// <summary>
    /// The border of a balloon callout: a rounded box whose pointer sits on the side given by
    /// BalloonOrientation, pointing at the element the popup was placed against.
    /// </summary>
    public class BalloonCalloutImageBorder : Border
    {
        /// <summary>
        /// Both the pointer's depth and its half-width at the base, in device-independent pixels;
        /// it is also the padding on the pointer's side.
        /// </summary>
        private const double PointerSize = 10.0;

        public static readonly DependencyProperty BalloonOrientationProperty =
            DependencyProperty.Register("BalloonOrientation", typeof(ExpandDirection), typeof(BalloonCalloutImageBorder),
                                        new FrameworkPropertyMetadata(ExpandDirection.Down,
                                                                      FrameworkPropertyMetadataOptions.AffectsRender, OnBalloonOrientationChanged));

        public BalloonCalloutImageBorder()
        {
            // The change callback does not run for the default value, so the constructor pads for
            // Down itself.
            Padding = PaddingFor(BalloonOrientation);
        }

        public ExpandDirection BalloonOrientation
        {
            get { return (ExpandDirection)GetValue(BalloonOrientationProperty); }
            set { SetValue(BalloonOrientationProperty, value); }
        }

        private static void OnBalloonOrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The padding leaves room for the pointer on its side, so the content stays inside the box.
            var border = (BalloonCalloutImageBorder)d;
            border.Padding = PaddingFor((ExpandDirection)e.NewValue);
        }

        private static Thickness PaddingFor(ExpandDirection orientation)
        {
            // Any value other than Up, Left or Right, Down included, pads the bottom.
            switch (orientation)
            {
                case ExpandDirection.Up:
                    return new Thickness(0, PointerSize, 0, 0);
                case ExpandDirection.Left:
                    return new Thickness(PointerSize, 0, 0, 0);
                case ExpandDirection.Right:
                    return new Thickness(0, 0, PointerSize, 0);
                default:
                    return new Thickness(0, 0, 0, PointerSize);
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The pointer is a triangle centred on the side the balloon points to, drawn in the
            // background brush before the box.
            double width = ActualWidth;
            double height = ActualHeight;
            Point tip, left, right;
            Rect box;
            switch (BalloonOrientation)
            {
                case ExpandDirection.Up:
                    box = new Rect(0, PointerSize, width, height - PointerSize);
                    tip = new Point(width / 2, 0);
                    left = new Point(width / 2 - PointerSize, PointerSize);
                    right = new Point(width / 2 + PointerSize, PointerSize);
                    break;
                case ExpandDirection.Left:
                    box = new Rect(PointerSize, 0, width - PointerSize, height);
                    tip = new Point(0, height / 2);
                    left = new Point(PointerSize, height / 2 - PointerSize);
                    right = new Point(PointerSize, height / 2 + PointerSize);
                    break;
                case ExpandDirection.Right:
                    box = new Rect(0, 0, width - PointerSize, height);
                    tip = new Point(width, height / 2);
                    left = new Point(width - PointerSize, height / 2 - PointerSize);
                    right = new Point(width - PointerSize, height / 2 + PointerSize);
                    break;
                default:
                    box = new Rect(0, 0, width, height - PointerSize);
                    tip = new Point(width / 2, height);
                    left = new Point(width / 2 - PointerSize, height - PointerSize);
                    right = new Point(width / 2 + PointerSize, height - PointerSize);
                    break;
            }

            // A box with no width or height, such as a border exactly PointerSize tall pointing Up
            // or Down, leaves both box and pointer undrawn.
            if (box.Width <= 0 || box.Height <= 0)
            {
                return;
            }

            // Without Background or BorderBrush, the balloon is filled white and outlined in gray,
            // one unit wide.
            var brush = Background ?? Brushes.White;
            var pen = new Pen(BorderBrush ?? Brushes.Gray, 1.0);
            var pointer = new StreamGeometry();
            using (var context = pointer.Open())
            {
                // Starting the figure as filled and closed makes the three points a solid
                // triangle.
                context.BeginFigure(left, true, true);
                context.LineTo(tip, true, false);
                context.LineTo(right, true, false);
            }
            // CornerRadius.TopLeft alone sets both radii for every corner.
            drawingContext.DrawRoundedRectangle(brush, pen, box, CornerRadius.TopLeft, CornerRadius.TopLeft);
            // The pointer is drawn last, so it lies on top of the box where the two touch.
            drawingContext.DrawGeometry(brush, pen, pointer);
        }
    }
}
