/*
 * Serves as the drag-and-drop view model for one view. It picks the preview adorner for what is
 * being dragged, computes drop effects and handles drops, deferring to subscribers of its events
 * where there are any. Its constructor creates a DragAdornerManager for itself, which hooks the
 * view's drag events and calls back into the IDragDropViewModel methods. The Supports flags choose
 * which payloads get an adorner; with file drag on and no subscriber, files are accepted as copies
 * and published as a request to build a palette.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Events;
using WelroLio.Core.Models;
using WelroLio.Core.Utility;
using WelroLio.UI.Core;

namespace WelroLio.UI.DnD
{
    public class DragEventManager : IDragEventManager, IDragDropViewModel
    {
        private readonly IFrameworkElement _view;
        private readonly IDragAdornerGenerator _dragAdornerGenerator;
        private readonly IDelegateHelper _delegateHelper;
        private readonly IEventAggregatorWrapper _eventAggregator;
        private readonly IModelContext _modelContext;

        /// <summary>
        /// Mirrors the last ProcessingDropEventPayload; while true, entering yields no adorner and
        /// drag-over reports None.
        /// </summary>
        private bool _isProcessingLastDrop;

        #region IDragEventManager 
        // Drag and drop
        public event Action ProcessingDragEnter;
        public event Func<Point, IDataObject, DragDropEffects> ProcessingDragOver;
        public event Action ProcessingDragLeave;
        public event Action<IDataObject> ProcessingDrop;
        #endregion

        public DragEventManager(IFrameworkElement view, IDragAdornerGenerator dragAdornerGenerator, IDelegateHelper delegateHelper, IInjectionContainer injectionContainer, IEventAggregatorWrapper eventAggregator, IModelContextListModel modelContextListModel)
        {
            _view = view;
            _dragAdornerGenerator = dragAdornerGenerator;
            _delegateHelper = delegateHelper;
            _eventAggregator = eventAggregator;
            _modelContext = modelContextListModel.PrimaryContext;
            RegisterListeners(injectionContainer);
        }

        private void RegisterListeners(IInjectionContainer injectionContainer)
        {
            // The returned manager is not stored; it stays reachable through the handlers it
            // attaches to the view's events.
            injectionContainer.GetInstance<IDragAdornerManager, IDragDropViewModel>(this);
            _eventAggregator.Subscribe<ProcessingDropEventPayload>(OnProcessingDrop);
        }

        private void OnProcessingDrop(ProcessingDropEventPayload e)
        {
            _isProcessingLastDrop = e.IsProcessingDrop;
        }

        public bool SupportsColorDrag { get; set; }
        public bool SupportsFileDrag { get; set; }
        public bool SupportsExtractedColorDrag { get; set; }

        #region IDragDropViewModel
        public IFrameworkElement GetView()
        {
            return _view;
        }

        public IDragAdorner ProcessDragEnter(IDataObject dragData, FrameworkElement viewContent)
        {
            if (_isProcessingLastDrop)
            {
                return null;
            }
            // Subscribers hear about the entry even when no adorner is produced.
            _delegateHelper.Invoke(ProcessingDragEnter);

            IDragAdorner dragAdorner = null;
            // Branches are tried in order colour, file, extracted colour, and only the first whose
            // flag is on and whose data is present runs; a colour payload with colour drag off can
            // still reach later branches.
            if (SupportsColorDrag && dragData.IsDataPresent<ColorDragData>())
            {
                ColorDragData colorData = dragData.GetData<ColorDragData>();
                dragAdorner = _dragAdornerGenerator.CreateColorDragAdorner(viewContent, colorData);
            }
            else if (SupportsFileDrag && dragData.GetDataPresent(DataFormats.FileDrop))
            {
                string[] filenames = (string[])dragData.GetData(DataFormats.FileDrop);
                // An empty file list gives no adorner, which also keeps CreateFileDragAdorner from
                // indexing an empty array.
                if (filenames.Length > 0)
                {
                    dragAdorner = _dragAdornerGenerator.CreateFileDragAdorner(viewContent, filenames);
                }
            }
            else if (SupportsExtractedColorDrag && dragData.IsDataPresent<ExtractedColorDragData>())
            {
                ExtractedColorDragData colorData = dragData.GetData<ExtractedColorDragData>();
                dragAdorner = _dragAdornerGenerator.CreateImageColorExtractDragAdorner(viewContent, colorData.DraggedColorValue);
            }
            return dragAdorner;
        }

        public DragDropEffects ProcessDragOver(Point point, IDataObject dragData)
        {
            if (_isProcessingLastDrop)
            {
                return DragDropEffects.None;
            }
            DragDropEffects result;
            // Default file handling applies only when no handler is attached; otherwise the
            // attached handler decides the effects.
            if (SupportsFileDrag && ProcessingDragOver == null)
            {
                result = dragData.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
            }
            else
            {
                result = _delegateHelper.Invoke(ProcessingDragOver, point, dragData);
            }
            return result;
        }

        public void ProcessDragLeave()
        {
            _delegateHelper.Invoke(ProcessingDragLeave);
        }

        public void ProcessDrop(IDataObject dragData)
        {
            // Same default as drag-over: without a handler, dropped files are published for the
            // primary model context.
            if (SupportsFileDrag && ProcessingDrop == null)
            {
                if (dragData.GetDataPresent(DataFormats.FileDrop))
                {
                    string[] filenames = (string[])dragData.GetData(DataFormats.FileDrop);
                    _eventAggregator.Publish(new CreatePaletteFromDroppedFilesRequestedEventPayload(_modelContext, filenames));
                }
            }
            else
            {
                _delegateHelper.Invoke(ProcessingDrop, dragData);
            }
        }
        #endregion
    }
}
