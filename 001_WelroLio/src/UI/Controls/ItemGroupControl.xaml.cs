namespace WelroLio.UI.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;
    using Command;
    using WelroLio.Core.ColorObjects;
    using WelroLio.Core.Config;
    using WelroLio.Core.ItemObjects;
    using WelroLio.Core.StateTrackers;
    using WelroLio.Core.UI;
    using WelroLio.UI.Core;
    using WelroLio.Core.Utility;
    using DnD;
    using Color = WelroLio.Core.ColorObjects.Color;

    /// <summary>
    /// Interaction logic for ItemGroupControl.xaml
    /// </summary>
    public partial class ItemGroupControl
    {
        private const int NodeOpenDelay = 500;
        private readonly IItemStateTracker _itemStateTracker;
        private readonly IProcessUtility _processUtility;
        private readonly ControlHelper<TreeView> _treeViewControlHelper;
        private readonly ControlHelper<TreeViewItem> _treeViewItemControlHelper;
        private readonly ControlHelper<ItemNameControl> _paletteNameListControlHelper;
        private readonly ControlHelper<ToggleButton> _toggleButtonControlHelper;
        private readonly ControlHelper<ImageButton> _imageButtonControlHelper;
        private readonly ControlHelper<EditableTextBlock> _editableTextBlockControlHelper;
        private readonly DispatcherTimer _treeNodeOpenTimer;
        private readonly ItemGroupControlUtility _itemGroupControlUtility;
        private TreeView _itemsTreeView;
        private Brush _backgroundBrush;
        private DragDataFormats _dragFormat;
        private IList<Color> _draggedColors;
        private TreeViewItem _lastTreeItemToExpand;
        private ItemDragActions _itemDragAction;
        /// <summary>
        /// Stays -1 until TreeView_SelectedItemChanged measures the first root container. Until
        /// then ScrollNearEdges does not scroll.
        /// </summary>
        private double _treeViewItemHeight = -1;
        private TreeViewItem _lastHighlightedItem;
        private Brush _dragHighlightBrush;
        private ScrollViewer _scrollViewer;
        private Point _startPoint;

        public ItemGroupControl()
        {
            InitializeComponent();
            _itemStateTracker = InjectionContainerHolder.GetInstance<IItemStateTracker>();
            DataContext = _itemStateTracker;
            _processUtility = InjectionContainerHolder.GetInstance<IProcessUtility>();
            _treeViewControlHelper = new ControlHelper<TreeView>();
            _treeViewItemControlHelper = new ControlHelper<TreeViewItem>();
            _paletteNameListControlHelper = new ControlHelper<ItemNameControl>();
            _imageButtonControlHelper = new ControlHelper<ImageButton>();
            _toggleButtonControlHelper = new ControlHelper<ToggleButton>();
            _editableTextBlockControlHelper = new ControlHelper<EditableTextBlock>();
            // The timer is created stopped and fires after 500 ms. It expands the node the cursor
            // has rested on during a drag, and CheckAndStartTreeNodeOpenTimer restarts it for each
            // new target node.
            _treeNodeOpenTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(NodeOpenDelay), DispatcherPriority.Normal, OnTreeNodeOpenTimerTick, Dispatcher);
            _itemGroupControlUtility = new ItemGroupControlUtility(_itemStateTracker);
        }

        /// <summary>
        /// Tries to find the TreeView control in the template body by name.
        /// </summary>
        /// <returns></returns>
        private TreeView GetItemsTreeView()
        {
            // The TreeView lives inside a DataTemplate, so it is located through the visual tree
            // and cached after the first successful lookup.
            return _itemsTreeView ?? (_itemsTreeView = _treeViewControlHelper.FindControlInContentControl(_contentControl, "_contentPresenter", "_itemsTreeView"));
        }

        /// <summary>
        /// Called when [tree node open timer tick].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnTreeNodeOpenTimerTick(Object sender, EventArgs args)
        {
            // One-shot: the timer is stopped first, so each hover expands at most one node.
            _treeNodeOpenTimer.Stop();
            if (_lastTreeItemToExpand != null && !_lastTreeItemToExpand.IsExpanded)
            {
                _lastTreeItemToExpand.IsExpanded = true;
            }
            // Cleared so that hovering the same node again after a collapse can start the timer
            // anew.
            _lastTreeItemToExpand = null;
        }

        /// <summary>
        /// Gets the tree view item from root item.
        /// </summary>
        /// <param name="rootItem">The <see cref="ContainerItem"/>.</param>
        /// <returns></returns>
        private TreeViewItem GetTreeViewItemFromRootItem(ContainerItem rootItem)
        {
            return (TreeViewItem)GetItemsTreeView().ItemContainerGenerator.ContainerFromItem(rootItem);
        }

        /// <summary>
        /// Gets the tree view item that represents root user palettes item.
        /// </summary>
        /// <returns></returns>
        private TreeViewItem GetUserPalettesRootItem()
        {
            return GetTreeViewItemFromRootItem(_itemStateTracker.UserPalettesRootItem);
        }

        /// <summary>
        /// Gets the tree view item that represents root user filter results item.
        /// </summary>
        /// <returns></returns>
        private TreeViewItem GetFilterResultsRootItem()
        {
            return GetTreeViewItemFromRootItem(_itemStateTracker.FilterResultsRootItem);
        }

        /// <summary>
        /// Called when [drag enter].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.DragEventArgs"/> instance containing the event data.</param>
        private void OnDragEnter(Object sender, DragEventArgs e)
        {
            // Captures the normal row background once, from a root row, so SetLastHighlightedItem
            // can restore it after removing the drag highlight. If neither root row exists yet,
            // the brush stays null and is retried on the next DragEnter.
            if (_backgroundBrush == null)
            {
                TreeViewItem userPalettesItem = GetUserPalettesRootItem() ?? GetFilterResultsRootItem();
                if (userPalettesItem != null)
                {
                    _backgroundBrush = userPalettesItem.Background;
                }
            }

            // The format is decided once per drag entry and then reused by every DragOver and by
            // Drop, so it must be set before any of them run.
            _dragFormat = e.Data.GetDataFormat( includeFilepath: true );

            if (_dragFormat == DragDataFormats.ColorData)
            {
                // Keeps the colours at drag entry. Colour DragOver and the colour drop both read
                // this list rather than the data object.
                ColorDragData dragData = e.Data.GetData<ColorDragData>();
                _draggedColors = dragData.DraggedColors.Cast<Color>().ToList();
            }
        }

        /// <summary>
        /// Called when [drag over].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.DragEventArgs"/> instance containing the event data.</param>
        private void OnDragOver(Object sender, DragEventArgs e)
        {
            Point relativeMousePos = e.GetPosition(this);
            ScrollNearEdges(relativeMousePos);

            switch (_dragFormat)
            {
                case DragDataFormats.ColorData:
                    HandleColorDragOver(e);
                    break;
                case DragDataFormats.ItemData:
                    HandleItemDragOver(e);
                    break;
                case DragDataFormats.FileData:
                    HandleFileDragOver(e);
                    break;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Handles the color drag over.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.DragEventArgs"/> instance containing the event data.</param>
        private void HandleColorDragOver(DragEventArgs e)
        {
            TreeViewItem item = GetItemUnderMouseCursor(e.GetPosition(this));

            if (item != null)
            {
                var paletteItem = item.DataContext as PaletteItem;

                // With a single dragged colour index 0 is checked; with two or more the second
                // colour (index 1) is tested for duplication instead of the first.
                int colorIndex = (_draggedColors.Count == 1) ? 0 : 1;

                // Rows that cannot take the colours are never highlighted. A container row under
                // the cursor still starts the expand timer, so the user can reach palettes inside
                // it.
                if (paletteItem == null
                    || !paletteItem.Palette.CanUserAddColors
                    || paletteItem.Palette.Colors.Contains(_draggedColors[colorIndex]))
                {
                    var container = item.DataContext as ContainerItem;
                    if (container != null)
                    {
                        CheckAndStartTreeNodeOpenTimer(item);
                    }
                    // A null item makes SetLastHighlightedItem clear the highlight, and the effect
                    // becomes None.
                    item = null;
                }
            }

            SetLastHighlightedItem(item);
            e.Effects = item == null ? DragDropEffects.None : DragDropEffects.Copy;
        }

        /// <summary>
        /// Checks if the current <see cref="TreeViewItem"/> can be expanded, and starts the timer
        /// </summary>
        /// <param name="item">The <see cref="TreeViewItem"/>.</param>
        private void CheckAndStartTreeNodeOpenTimer(TreeViewItem item)
        {
            // Hovering the same node across repeated DragOver events does not restart the
            // countdown. Only moving to a different, collapsed node resets the 500 ms wait.
            if (item != _lastTreeItemToExpand && !item.IsExpanded)
            {
                _lastTreeItemToExpand = item;
                _treeNodeOpenTimer.Start();
            }
        }

        /// <summary>
        /// Handles the item drag over.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.DragEventArgs"/> instance containing the event data.</param>
        private void HandleItemDragOver(DragEventArgs e)
        {
            SetItemDragAction(e);
            TreeViewItem itemUnderMouse = null;

            switch (_itemDragAction)
            {
                case ItemDragActions.NotAllowed:
                    e.Effects = DragDropEffects.None;
                    break;
                case ItemDragActions.CopyColors:
                    e.Effects = DragDropEffects.Copy;
                    itemUnderMouse = GetItemUnderMouseCursor(e.GetPosition(this));
                    break;
                case ItemDragActions.MovePaletteToFolder:
                case ItemDragActions.MoveFolderToFolder:
                    e.Effects = DragDropEffects.Move;
                    itemUnderMouse = GetItemUnderMouseCursor(e.GetPosition(this));
                    break;
            }

            SetLastHighlightedItem(itemUnderMouse);
        }

        /// <summary>
        /// Sets the item drag action.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.DragEventArgs"/> instance containing the event data.</param>
        private void SetItemDragAction(DragEventArgs e)
        {
            TreeViewItem item = GetItemUnderMouseCursor(e.GetPosition(this));
            if (item == null)
            {
                _itemDragAction = ItemDragActions.NotAllowed;
                return;
            }

            // The item drag data is read on every DragOver, because the allowed action depends on
            // both the source item and the row currently under the cursor.
            IItem sourceItem = e.Data.GetData<ItemDragData>().Item;
            var targetItem = item.DataContext as IItem;
            _itemDragAction = _itemGroupControlUtility.GetItemDragAction(sourceItem, targetItem);
        }

        /// <summary>
        /// Handles the file drag over.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.DragEventArgs"/> instance containing the event data.</param>
        private void HandleFileDragOver(DragEventArgs e)
        {
            SetFileDragAction(e);

            switch (_itemDragAction)
            {
                case ItemDragActions.NotAllowed:
                    e.Effects = DragDropEffects.None;
                    break;
                case ItemDragActions.ImportPalettes:
                    bool canImport = PaletteCommands.DropPathsCommand.CanExecute(null, this);
                    e.Effects = canImport ? DragDropEffects.Copy : DragDropEffects.None;
                    break;
            }
        }

        /// <summary>
        /// Sets the file drag action.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.DragEventArgs"/> instance containing the event data.</param>
        private void SetFileDragAction(DragEventArgs e)
        {
            // A file drag defaults to import. It becomes NotAllowed only when the cursor is off
            // every row and no root row exists to receive the files.
            _itemDragAction = ItemDragActions.ImportPalettes;

            TreeViewItem item = GetItemUnderMouseCursor(e.GetPosition(this));
            if (item == null)
            {
                // Dropping on empty space targets the user palettes root, falling back to the
                // filter results root.
                TreeViewItem destination = GetUserPalettesRootItem() ?? GetFilterResultsRootItem();
                if (destination == null)
                {
                    _itemDragAction = ItemDragActions.NotAllowed;
                }
                SetLastHighlightedItem(destination);
                return;
            }

            var targetItem = item.DataContext as IItem;
            // The highlight moves up to the closest container holding the hovered row, so files
            // dropped on a palette are imported into that palette's folder.
            ContainerItem closestContainer = _itemStateTracker.UserPalettesRootItem.FindFirstContainerFromItem(targetItem);
            TreeViewItem containerItem = closestContainer == _itemStateTracker.UserPalettesRootItem
                ? GetUserPalettesRootItem()
                : _treeViewItemControlHelper.FindParentWithDataContext(item, closestContainer);
            SetLastHighlightedItem(containerItem);
        }

        /// <summary>
        /// Gets the item hit by the mouse cursor.
        /// </summary>
        /// <param name="mousePosition">The mouse position.</param>
        /// <returns></returns>
        private TreeViewItem GetItemUnderMouseCursor(Point mousePosition)
        {
            HitTestResult hitTestResult = VisualTreeHelper.HitTest(this, mousePosition);
            if (hitTestResult == null)
            {
                return null;
            }

            TreeViewItem item = _treeViewItemControlHelper.FindFirstItemOfTypeUpTree(hitTestResult.VisualHit);
            return item;
        }

        /// <summary>
        /// Called when [drag leave].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.DragEventArgs"/> instance containing the event data.</param>
        private void OnDragLeave(Object sender, DragEventArgs e)
        {
            SetLastHighlightedItem(null);
        }

        private Brush DragHighlightBrush
        {
            get
            {
                return _dragHighlightBrush ?? ( _dragHighlightBrush = (Application.Current.TryFindResource( "DragHighlightBrushKey" ) as Brush ?? Brushes.Aqua));
            }
        }

        /// <summary>
        /// Sets the last highlighted item.
        /// </summary>
        /// <param name="item">The item.</param>
        private void SetLastHighlightedItem(TreeViewItem item)
        {
            // The previous row's background is restored before the new highlight is painted, so at
            // most one row is highlighted at a time.
            if (_lastHighlightedItem != null)
            {
                _lastHighlightedItem.Background = _backgroundBrush;
            }

            if (item != null)
            {
                item.Background = DragHighlightBrush;
                // Highlighting also arms the expand timer, so any row the drag rests on will open
                // after the delay.
                CheckAndStartTreeNodeOpenTimer(item);
            }
            _lastHighlightedItem = item;
        }

        /// <summary>
        /// Called when [drop].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.DragEventArgs"/> instance containing the event data.</param>
        private void OnDrop(Object sender, DragEventArgs e)
        {
            // A drop counts only where DragOver left a highlighted row, so drops the handlers
            // rejected do nothing here.
            if (_lastHighlightedItem == null)
            {
                return;
            }

            switch (_dragFormat)
            {
                case DragDataFormats.ColorData:
                    HandleColorDrop();
                    break;
                case DragDataFormats.ItemData:
                    HandleItemDrop(e.Data);
                    break;
                case DragDataFormats.FileData:
                    HandleFileDrop(e.Data);
                    break;
            }

            SetLastHighlightedItem(null);
        }

        /// <summary>
        /// Handles the file drop.
        /// </summary>
        /// <param name="data">The <see cref="IDataObject"/>.</param>
        private void HandleFileDrop(IDataObject data)
        {
            // The window is brought to the front first, because file drags come from other
            // applications.
            _processUtility.SetForegroundWindow(Process.GetCurrentProcess());
            if (!PaletteCommands.DropPathsCommand.CanExecute(null, this))
            {
                return;
            }

            switch (_itemDragAction)
            {
                case ItemDragActions.ImportPalettes:
                    // if we're targeting a filter result, retarget at root item
                    var destinationItem = _lastHighlightedItem.DataContext as ContainerItem;
                    if (destinationItem == _itemStateTracker.FilterResultsRootItem)
                    {
                        destinationItem = _itemStateTracker.UserPalettesRootItem;
                    }
                    var eventData = new DropPathsEventData
                    {
                        Paths = (String[])data.GetData(DataFormats.FileDrop),
                        TargetContainer = destinationItem
                    };
                    // The import runs at Background priority, after the OLE drop returns, so the
                    // source application is not held while palettes import.
                    Dispatcher.SafeDispatch(new Action(() =>
                    {
                        PaletteCommands.DropPathsCommand.Execute(eventData, this);
                    }), DispatcherPriority.Background);
                    break;
            }
        }

        /// <summary>
        /// Handles the color drop.
        /// </summary>
        private void HandleColorDrop()
        {
            var paletteItem = _lastHighlightedItem.DataContext as PaletteItem;

            var eventData = new AddColorsEventData
            {
                TargetPalette = (Palette)paletteItem.Palette,
                Colors = _draggedColors,
                AddPosition = paletteItem.Palette.Colors.Count
            };

            ((RoutedCommand)PaletteCommands.AddColorsCommand).Execute(eventData, this);
        }

        /// <summary>
        /// Handles the item drop.
        /// </summary>
        /// <param name="dragObject">The drag object.</param>
        private void HandleItemDrop(IDataObject dragObject)
        {
            IItem dataObject = dragObject.GetData<ItemDragData>().Item;
            var destinationItem = _lastHighlightedItem.DataContext as IItem;
            var sourcePaletteItem = dataObject as PaletteItem;
            var destinationContainer = destinationItem as ContainerItem;

            switch (_itemDragAction)
            {
                case ItemDragActions.CopyColors:
                    // Dragging a whole palette onto another copies all of its colours, in palette
                    // order, through the same path as a colour drop.
                    _draggedColors = sourcePaletteItem.Palette.Colors.Cast<Color>().ToList();
                    HandleColorDrop();
                    break;
                case ItemDragActions.MovePaletteToFolder:
                case ItemDragActions.MoveFolderToFolder:
                    var eventData = new MoveItemEventData
                    {
                        SourceItem = dataObject,
                        TargetContainer = destinationContainer
                    };
                    ItemCommands.MoveItemToFolderCommand.Execute(eventData, this);
                    break;
            }
        }

        /// <summary>
        /// Called for selection change in TreeView.
        /// </summary>
        /// <remarks>
        /// No other way to when tree view is completely loaded, so I can go and find the visual tree items corresponding to palette items.
        /// </remarks>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedPropertyChangedEventArgs&lt;System.Object&gt;"/> instance containing the event data.</param>
        void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeView tree = sender as TreeView;
            // Measures the row height once, on the first selection after the first root container
            // has been generated. The handler then unsubscribes, so later selections cost nothing
            // and the height never changes.
            if (tree.SelectedItem != null && _treeViewItemHeight == -1
                && tree.ItemContainerGenerator.ContainerFromIndex(0) != null)
            {
                var item = tree.ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem;
                _treeViewItemHeight = item.ActualHeight;
                tree.SelectedItemChanged -= new RoutedPropertyChangedEventHandler<object>(TreeView_SelectedItemChanged);
            }
        }

        /// <summary>
        /// Called when [mouse move].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        private void OnMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && !IsDragging)
            {
                Point relativeMousePos = e.GetPosition(this);

                // A drag starts only once the cursor has moved far enough from the press point
                // stored on mouse down. IsDragging prevents a second drag from starting inside the
                // modal DoDragDrop.
                if (WindowDragManager.CanStartDrag(_startPoint, relativeMousePos))
                {
                    var originalObject = e.OriginalSource as DependencyObject;
                    TreeViewItem originalTreeItem = _treeViewItemControlHelper.FindFirstItemOfTypeUpTree(originalObject);
                    if (originalTreeItem != null)
                    {
                        var treeView = sender as TreeView;
                        Keyboard.Focus(treeView);

                        ItemNameControl senderItem = _paletteNameListControlHelper.FindFirstChildOfType(originalTreeItem);
                        StartDrag(senderItem);
                    }
                }
            }
        }

        private Boolean IsDragging { get; set; }
        /// <summary>
		/// Starts the drag operation.
        /// </summary>
        /// <param name="senderItem">The sender item.</param>
		private void StartDrag(FrameworkElement senderItem)
		{
            if (senderItem == null)
            {
                return;
            }

            var itemData = senderItem.DataContext as IItem;
			var itemDragData = new ItemDragData
            {
                OriginatingControl = senderItem,
                Item = itemData
            };
			// The item payload is always included. Palettes also carry their colours, so targets
			// that accept only colours can take a palette drop.
			var dataObject = new DataObject(typeof (ItemDragData), itemDragData);

            var paletteDataContext = itemData as PaletteItem;
            if (paletteDataContext != null)
            {
                var colorDragData = new ColorDragData(paletteDataContext.Palette, paletteDataContext.Palette.Colors.ToList());
                dataObject.SetData(typeof (ColorDragData), colorDragData);
            }
            // DoDragDrop blocks until the drop completes, so these flags bracket the whole
            // operation. Errors are swallowed so the flags are reset even after a failed drag.
            IsDragging = true;
            WindowDragManager.ActivateGlobalDragging();
            try
            {
                DragDrop.DoDragDrop(this, dataObject, DragDropEffects.Copy | DragDropEffects.Move);
			}
            catch { }
            IsDragging = false;
            WindowDragManager.DeactivateGlobalDragging();
		}

        /// <summary>
        /// Handles the PreviewMouseDown event of the ImageButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void ImageButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var imageButton = sender as ImageButton;
            var paletteItem = imageButton.DataContext as PaletteItem;
            if(paletteItem != null)
            {
                PaletteCommands.BrowsePaletteCommand.Execute(paletteItem, this);
            }
            else
            {
                var container = imageButton.DataContext as ContainerItem;
                if(container != null && container.ContainerType == ContainerTypes.SearchResults)
                {
                    ItemCommands.BrowseSearchResultsCommand.Execute(container, this);
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.UIElement.KeyDown"/> event, provides pre-existing class handling of this event, and is first entry point for control-specific input handling.
        /// </summary>
        /// <param name="e">Event information.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Delete:
                    ItemCommands.RemoveItemCommand.Execute(null, this);
                    break;

                case Key.F2:
                    ItemCommands.RenameItemCommand.Execute(null, this);
                    break;
            }
        }

        /// <summary>
        /// The amount to scroll based on mouse location when dragging
        /// </summary>
        /// <param name="relativeMousePos">The mouse position relative to the TreeView.</param>
        private  void ScrollNearEdges(Point relativeMousePos)
        {
            if (_treeViewItemHeight == -1)
            {
                return;
            }

            if (_scrollViewer == null)
            {
                // The scroll viewer is looked up once from the TreeView template by its part name
                // and then cached.
                _scrollViewer = GetItemsTreeView().Template.FindName("PART_ScrollViewer", GetItemsTreeView()) as ScrollViewer;
            }

            double scrollViewerHeight = _scrollViewer.ActualHeight;

            // The top and bottom tenth of the viewer height are the auto-scroll bands. A 400 pixel
            // tall viewer gives 40 pixel bands at y 0-40 and y 360-400.
            const double EdgePartition = 0.1;
            double scrollAreaHeight = scrollViewerHeight * EdgePartition;
            var topRect = new Rect(0, 0, ActualWidth, scrollAreaHeight);

            if (topRect.Contains(relativeMousePos))
            {
                // Scrolls one row height per DragOver event, so scrolling speed follows the rate
                // at which DragOver fires while the cursor rests in the band.
                _scrollViewer.ScrollToVerticalOffset(_scrollViewer.VerticalOffset - _treeViewItemHeight);
            }
            else
            {
                // The bottom band starts at 90% of the height and is measured in this control's
                // coordinates, so it lines up only while the scroll viewer starts at the control's
                // top edge.
                double zeroPoint = scrollViewerHeight * (1 - EdgePartition);
                var bottomRect = new Rect(0, zeroPoint, ActualWidth, scrollAreaHeight);
                if (bottomRect.Contains(relativeMousePos))
                {
                    _scrollViewer.ScrollToVerticalOffset(_scrollViewer.VerticalOffset + _treeViewItemHeight);
                }
            }
        }

        /// <summary>
        /// Called when [tree view item preview mouse left button down].
        /// </summary>
        /// <remarks>
        /// This is a hack to enable ability to rename a palette item after it was renamed using
        /// a slow double-click</remarks>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void OnTreeViewItemPreviewMouseLeftButtonDown(Object sender, MouseButtonEventArgs e)
        {
            _startPoint = e.GetPosition(this);

            // A single press on plain row content is consumed to stop the TreeView selecting on
            // mouse down. Selection happens on mouse up instead, leaving room for a drag. Presses
            // on the expander, the browse button, or a text block in edit mode pass through, and
            // so do double-clicks.
            if (e.ClickCount < 2)
            {
                var originalObject = e.OriginalSource as DependencyObject;

                ToggleButton expansionToggleButton = _toggleButtonControlHelper.FindParentOfTypeUntilStopTypeFound<TreeViewItem>(originalObject);
                if (expansionToggleButton == null)
                {
                    ImageButton browseImageButton = _imageButtonControlHelper.FindParentOfTypeUntilStopTypeFound<TreeViewItem>(originalObject);
                    if (browseImageButton == null)
                    {
                        EditableTextBlock editableTextBlock = _editableTextBlockControlHelper.FindParentOfTypeUntilStopTypeFound<TreeViewItem>(originalObject);
                        if (editableTextBlock == null || !editableTextBlock.IsInEditMode)
                        {
                            e.Handled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handle selection and potential start of edit.
        /// </summary>
        private void OnTreeViewItemMouseLeftButtonUp(Object sender, MouseButtonEventArgs e)
        {
            TreeViewItem item = _treeViewItemControlHelper.FindFirstItemOfTypeUpTree(e.OriginalSource as DependencyObject);
            // Mouse up selects and focuses an unselected row. A release on an already selected row
            // is left unhandled, so a slow second click can reach the rename logic.
            if (!item.IsSelected)
            {
                e.Handled = true;
                item.IsSelected = true;
                item.Focus();
            }
        }

        /// <summary>
        /// Called when [tree view item selected].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void OnTreeViewItemSelected(Object sender, RoutedEventArgs e)
        {
            var item = sender as TreeViewItem;
            // Selected bubbles up from nested rows, so only the row that is actually selected acts
            // on the event.
            if (!item.IsSelected)
            {
                return;
            }
            item.BringIntoView();
            ItemCommands.SelectItemCommand.Execute(item.DataContext, item);
        }
    }
}
