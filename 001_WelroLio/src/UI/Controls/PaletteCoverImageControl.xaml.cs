/*
 * A cover image control that exposes a corner radius and an image source as dependency properties
 * and turns left presses on its name and image areas into bubbling routed events. A double press
 * on the name area raises NameAreaDoubleClicked, and any press on the image area raises
 * ImageAreaClicked. Because the events bubble, ancestors such as the cover control can handle them
 * from XAML.
 */
using System.Windows;
using System.Windows.Media;

namespace WelroLio.UI.Controls
{
    public partial class PaletteCoverImageControl
    {
        /// <summary>
        /// With the bubble strategy, an ancestor can handle these events without a direct reference
        /// to this control.
        /// </summary>
        public static readonly RoutedEvent NameAreaDoubleClickedEvent = EventManager.RegisterRoutedEvent("NameAreaDoubleClickedEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PaletteCoverImageControl));
        public static readonly RoutedEvent ImageAreaClickedEvent = EventManager.RegisterRoutedEvent("ImageAreaClickedEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PaletteCoverImageControl));

        /// <summary>
        /// No default metadata is given, so CornerRadius starts at its type's default of zero
        /// radius and ImageSource starts at null.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(PaletteCoverImageControl));
        public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(PaletteCoverImageControl));

        public PaletteCoverImageControl()
        {
            InitializeComponent();
        }

        #region Public Properties

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        #endregion

        #region Name Area Events

        public event RoutedEventHandler NameAreaDoubleClicked
        {
            add { AddHandler(NameAreaDoubleClickedEvent, value); }
            remove { RemoveHandler(NameAreaDoubleClickedEvent, value); }
        }

        private void NameAreaBorder_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // ClickCount is 2 on the second press of a double click, so a triple click (count 3)
            // raises nothing more.
            if (e.ClickCount == 2)
            {
                var args = new RoutedEventArgs(NameAreaDoubleClickedEvent);
                RaiseEvent(args);
            }
        }

        #endregion

        #region Image Area Events

        public event RoutedEventHandler ImageAreaClicked
        {
            add { AddHandler(ImageAreaClickedEvent, value); }
            remove { RemoveHandler(ImageAreaClickedEvent, value); }
        }

        private void ImageAreaBorder_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // This is raised on every left press, including each press of a double click, because
            // ClickCount is not checked.
            var args = new RoutedEventArgs(ImageAreaClickedEvent);
            RaiseEvent(args);
        }

        #endregion
    }
}
