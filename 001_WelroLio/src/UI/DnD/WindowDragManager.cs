using System;
using System.Collections.Generic;
using System.Windows;

namespace WelroLio.UI.DnD
{
    /// <summary>
    /// One per window (the container builds it with the window). While a drag runs anywhere in the
    /// application, every managed window comes forward when the drag enters it, so colours can be
    /// dropped into a window that lies behind the one the drag started in.
    /// </summary>
    public class WindowDragManager : IWindowDragManager
    {
        /// <summary>
        /// The managers of the open windows, switched together by the global calls.
        /// </summary>
        private static readonly List<WindowDragManager> Managers = new List<WindowDragManager>();

        private readonly Window _window;
        private bool _isDraggingActive;

        public WindowDragManager(Window window)
        {
            _window = window;
            Managers.Add(this);
        }

        /// <summary>
        /// True once the pointer has moved from the start point by more than the system's minimum
        /// drag distance in either direction.
        /// </summary>
        public static bool CanStartDrag(Point startPoint, Point currentPoint)
        {
            return Math.Abs(currentPoint.X - startPoint.X) > SystemParameters.MinimumHorizontalDragDistance ||
                   Math.Abs(currentPoint.Y - startPoint.Y) > SystemParameters.MinimumVerticalDragDistance;
        }

        public static void ActivateGlobalDragging()
        {
            foreach (var manager in Managers.ToArray())
            {
                manager.ActivateDragging();
            }
        }

        public static void DeactivateGlobalDragging()
        {
            foreach (var manager in Managers.ToArray())
            {
                manager.DeactivateDragging();
            }
        }

        public void ActivateDragging()
        {
            if (!_isDraggingActive)
            {
                _isDraggingActive = true;
                _window.PreviewDragEnter += OnWindowDragEnter;
            }
        }

        public void DeactivateDragging()
        {
            if (_isDraggingActive)
            {
                _isDraggingActive = false;
                _window.PreviewDragEnter -= OnWindowDragEnter;
            }
        }

        private void OnWindowDragEnter(object sender, DragEventArgs e)
        {
            if (!_window.IsActive)
            {
                _window.Activate();
            }
        }

        public void Dispose()
        {
            DeactivateDragging();
            Managers.Remove(this);
        }
    }
}
