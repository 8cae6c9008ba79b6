/*
 * Window base class with a custom template. Once the template is applied it wires the named parts:
 * a close button, an optional icon whose double-click closes the window, a title bar for dragging
 * or toggling maximize, and a bottom-right grip for resizing. Subclasses can override
 * AttachToVisualTree or OnCloseButtonClick. The explicit IWindow and IFrameworkElement members
 * forward to the matching Window members.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using WelroLio.Core.UI;
using WelroLio.UI.Core;

namespace WelroLio.UI.Dialogs
{
    public class SkinnedToolWindow : Window, IWindow, IFrameworkElement
    {
        Button _closeButton;
        /// <summary>
        /// Window size and mouse position captured when a resize drag starts; every DragDelta
        /// measures from them.
        /// </summary>
        Size _originalSize;
        Point _startingPoint;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            AttachToVisualTree();
        }

        /// <summary>
        /// Without a PART_CloseButton nothing else is wired. When it exists, the PART_TitleBar and
        /// PART_SEResizer parts are cast directly, so the template is expected to supply them with
        /// those types.
        /// </summary>
        protected virtual void AttachToVisualTree()
        {
            _closeButton = GetTemplateChild("PART_CloseButton") as Button;
            if (_closeButton == null)
                return;

            _closeButton.Click += OnCloseButtonClick;

            var iconImage = GetTemplateChild("PART_Icon") as Image;
            if (iconImage != null)
                iconImage.MouseLeftButtonDown += OnIconImageMouseDown;

            Border titleBar = (Border)GetTemplateChild("PART_TitleBar");
            titleBar.MouseLeftButtonDown += OnTitleBarMouseDown;

            Thumb southEastThumb = (Thumb)GetTemplateChild("PART_SEResizer");
            // A window that cannot be resized hides its grip instead of wiring the drag handlers.
            if (ResizeMode == ResizeMode.NoResize)
            {
                southEastThumb.Visibility = Visibility.Collapsed;
            }
            else
            {
                southEastThumb.DragStarted += OnSouthEastDragStarted;
                southEastThumb.DragDelta += OnSouthEastDragDelta;
            }
        }

        void OnIconImageMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Respects the close button's enabled state, so a subclass that disables the button
            // also blocks closing by double-clicking the icon.
            if (e.ClickCount == 2 && _closeButton != null && _closeButton.IsEnabled)
                Close();
        }

        void OnTitleBarMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A double-click on a non-resizable window falls through to DragMove like a single
            // click.
            if (e.ClickCount == 2 && ResizeMode != ResizeMode.NoResize)
                ToggleMaximize();
            else
                DragMove();
        }

        void ToggleMaximize()
        {
            WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
        }

        protected virtual void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        void OnSouthEastDragStarted(object sender, DragStartedEventArgs e)
        {
            _originalSize = new Size(ActualWidth, ActualHeight);
            _startingPoint = Mouse.GetPosition(this);
        }

        void OnSouthEastDragDelta(object sender, DragDeltaEventArgs e)
        {
            // The mouse is measured relative to the window, whose top-left stays fixed while
            // resizing, so the offset from the start point is the size change. For example, an
            // original size of 400x300 with the mouse moved from (390,290) to (420,310) gives a
            // delta of (30,20) and a new size of 430x320. Both dimensions are clamped so they
            // never go below MinWidth and MinHeight.
            var currentPoint = Mouse.GetPosition(this);

            var delta = currentPoint - _startingPoint;
            Height = System.Math.Max(MinHeight, _originalSize.Height + delta.Y);
            Width = System.Math.Max(MinWidth, _originalSize.Width + delta.X);
        }

        event System.EventHandler IWindow.Closed
        {
            add
            {
                Closed += value;
            }
            remove
            {
                Closed -= value;
            }
        }

        void IWindow.Show()
        {
            Show();
        }

        bool? IWindow.ShowDialog()
        {
            return ShowDialog();
        }

        void IWindow.Hide()
        {
            Hide();
        }

        void IWindow.Close()
        {
            Close();
        }

        bool IWindow.Activate()
        {
            return Activate();
        }

        Window IWindow.Owner
        {
            get
            {
                return Owner;
            }

            set
            {
                Owner = value;
            }
        }

        bool IWindow.IsVisible
        {
            get
            {
                return IsVisible;
            }
        }

        event RoutedEventHandler IFrameworkElement.Loaded
        {
            add
            {
                Loaded += value;
            }
            remove
            {
                Loaded -= value;
            }
        }

        object IFrameworkElement.DataContext
        {
            get
            {
                return DataContext;
            }

            set
            {
                DataContext = value;
            }
        }

        System.Windows.Threading.Dispatcher IFrameworkElement.Dispatcher
        {
            get
            {
                return Dispatcher;
            }
        }
    }
}
