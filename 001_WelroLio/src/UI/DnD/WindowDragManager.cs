using System.Windows;
using System.Windows.Input;
using WelroLio.UI.Core;

namespace WelroLio.UI.DnD
{
    /// <summary>
    /// Lets a window be moved by dragging its body. While an item is dragged (between
    /// ActivateGlobalDragging and DeactivateGlobalDragging) no window starts moving.
    /// </summary>
    public class WindowDragManager : IWindowDragManager
    {
        private static bool _isGlobalDraggingActive;
        private readonly Window _window;
        private bool _isDraggingActive = true;

        public WindowDragManager(Window window)
        {
            _window = window;
            _window.MouseLeftButtonDown += OnWindowMouseLeftButtonDown;
        }

        /// <summary>
        /// True once the mouse has moved past the system drag distance from where it was pressed.
        /// </summary>
        public static bool CanStartDrag(Point startPoint, Point mousePos)
        {
            return new DragDropUtility().CanStartDrag(startPoint, mousePos);
        }

        public static void ActivateGlobalDragging()
        {
            _isGlobalDraggingActive = true;
        }

        public static void DeactivateGlobalDragging()
        {
            _isGlobalDraggingActive = false;
        }

        public void ActivateDragging()
        {
            _isDraggingActive = true;
        }

        public void DeactivateDragging()
        {
            _isDraggingActive = false;
        }

        private void OnWindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicks that a control handled (buttons, list items) never reach the window.
            if (_isDraggingActive && !_isGlobalDraggingActive && e.ButtonState == MouseButtonState.Pressed)
            {
                _window.DragMove();
            }
        }

        public void Dispose()
        {
            _window.MouseLeftButtonDown -= OnWindowMouseLeftButtonDown;
        }
    }
}
