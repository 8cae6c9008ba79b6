/*
 * Shows, moves and removes the drag preview for one view, passing each drag stage to the view
 * model that supplies the adorner and the drop effects. Entering a view asks the view model for an
 * adorner and adds it to the content's adorner layer. Drag-over moves the adorner and fetches the
 * effects, and a drop or a delayed leave removes it. A static list shared by every manager lets
 * only the adorner of the view being dragged over stay visible.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using WelroLio.UI.Core;

namespace WelroLio.UI.DnD
{
    public class DragAdornerManager : IDragAdornerManager
    {
        /// <summary>
        /// Milliseconds to wait after DragLeave before tearing down; a DragEnter within that time
        /// cancels the teardown, so passing between child elements, which raises leave then enter,
        /// keeps the adorner.
        /// </summary>
        private const int DragLeaveProcessDelay = 50;

        /// <summary>
        /// Shared across all manager instances, so entering one view can collapse adorners left
        /// visible in another.
        /// </summary>
        private static readonly List<IDragAdorner> DragAdorners = new List<IDragAdorner>();

        private readonly IDragDropViewModel _viewModel;
        private readonly IFrameworkElement _view;

        private DispatcherTimer _dragLeaveTimer;
        private bool _isDragUpdateActive;
        private IDragAdorner _dragAdorner;
        private DragDropEffects _lastEffects;

        public DragAdornerManager(IDragDropViewModel viewModel)
        {
            _viewModel = viewModel;
            _view = _viewModel.GetView();
            RegisterListeners();
        }

        private void RegisterListeners()
        {
            _view.DragEnter += OnDragEnter;
            _view.DragOver += OnDragOver;
            _view.DragLeave += OnDragLeave;
            _view.Drop += OnDrop;
            _dragLeaveTimer = new DispatcherTimer(System.TimeSpan.FromMilliseconds(DragLeaveProcessDelay), DispatcherPriority.Normal, OnDragLeaveTimerTick, _view.Dispatcher) { IsEnabled = false };
        }

        private void OnDragEnter(object sender, DragEventArgs e)
        {
            _dragLeaveTimer.Stop();
            // A drag that re-enters before the leave timer has fired keeps its existing adorner
            // and state.
            if (_isDragUpdateActive)
            {
                return;
            }
            _lastEffects = DragDropEffects.None;

            // We assume dragging within just the main window if sender is not a control
            // We would probably have to make the user of this class to implement a mapping
            // from sender window to the window that we need to add the drag adorner
            ContentControl contentControl = (ContentControl)sender;
            FrameworkElement content = (FrameworkElement)contentControl.Content;

            _dragAdorner = _viewModel.ProcessDragEnter(e.Data, content);
            if (_dragAdorner == null)
            {
                // no adorner to handle drag enter
                e.Effects = _lastEffects;
                e.Handled = true;
                return;
            }
            DragAdorners.Add(_dragAdorner);

            AdornerLayer layer = AdornerLayer.GetAdornerLayer(content);
            layer.Add((Adorner)_dragAdorner);
            _isDragUpdateActive = true;
            // Runs drag-over at once so the new adorner is positioned and the effects are computed
            // on entry.
            OnDragOver(sender, e);
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            if (_isDragUpdateActive)
            {
                Point point = e.GetPosition(_dragAdorner.AdornedElement);
                if (_dragAdorner.UpdatePosition(point.X, point.Y))
                {
                    // Only after a real move: the adorner for this view is shown and every other
                    // tracked adorner is collapsed.
                    foreach (IDragAdorner dragAdorner in DragAdorners)
                    {
                        dragAdorner.Visibility = dragAdorner == _dragAdorner ? Visibility.Visible : Visibility.Collapsed;
                    }
                }
                // more processing when over drag area
                _lastEffects = _viewModel.ProcessDragOver(point, e.Data);
            }
            // Without an active adorner, the effects from the last computation are reported, which
            // is None after an entry that produced no adorner.
            e.Effects = _lastEffects;
            e.Handled = true;
        }

        private void OnDragLeave(object sender, DragEventArgs e)
        {
            if (!_isDragUpdateActive)
            {
                return;
            }
            _dragLeaveTimer.Start();
        }

        private void OnDragLeaveTimerTick(object sender, System.EventArgs e)
        {
            // Leave is only reported to the view model if the drag was still active when the delay
            // ran out.
            _dragLeaveTimer.Stop();
            if (_isDragUpdateActive)
            {
                _viewModel.ProcessDragLeave();
            }
            OnDragDone();
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            // The adorner is removed before the view model handles the drop.
            OnDragDone();
            _viewModel.ProcessDrop(e.Data);
            e.Handled = true;
        }

        private void OnDragDone()
        {
            if (!_isDragUpdateActive)
            {
                return;
            }
            RemoveDragAdorner();
            _isDragUpdateActive = false;
        }

        /// <summary>
        /// Removes every drag adorner on the adorned element except those marked for manual
        /// removal, and drops them from the shared list; an element with no adorners returns early.
        /// </summary>
        private void RemoveDragAdorner()
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(_dragAdorner.AdornedElement);
            Adorner[] adorners = layer.GetAdorners(_dragAdorner.AdornedElement);
            if (adorners == null)
            {
                return;
            }
            foreach (Adorner adorner in adorners)
            {
                IDragAdorner dragAdorner = adorner as IDragAdorner;
                if (dragAdorner != null)
                {
                    if (!dragAdorner.IsOnlyRemovedManually)
                    {
                        layer.Remove((Adorner)dragAdorner);
                        DragAdorners.Remove(dragAdorner);
                    }
                }
            }
        }
    }
}
