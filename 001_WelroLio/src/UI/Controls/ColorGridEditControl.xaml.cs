/*
 * Editable color grid view built on ColorGridControlBase, supplying its XAML content control and
 * list box to the base. It adds a selection-changed event and ways to scroll a color item into
 * view and open the base's popup for it. It also finds the item under a drag point by hit testing
 * nearby points.
 */
namespace WelroLio.UI.Controls
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;

    using WelroLio.Core.ItemObjects;
    using WelroLio.UI.Core;

    using Point = System.Windows.Point;

    /// <summary>
    /// Interaction logic for ColorGridEditControl.xaml
    /// </summary>
    public partial class ColorGridEditControl : IColorGridEditView
    {
        #region Events

        public event Action SelectionChanged;

        #endregion

        #region Constructors / Destructor

        public ColorGridEditControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Overrides

        protected override ContentControl GetContentControl()
        {
            return _contentControl;
        }

        protected override ListBox GetColorDataListBox()
        {
            return _colorGridListBox;
        }

        #endregion

        #region Event handling

        /// <summary>
        /// Only an unmodified single press on an item that is already selected becomes a color
        /// mouse down. Marking it handled stops further processing of it. Presses on unselected
        /// items pass through, so the list box can select them.
        /// </summary>
        private void OnColorControlPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (Keyboard.Modifiers != ModifierKeys.None || e.ClickCount != 1)
            {
                return;
            }

            var listBoxItem = _controlHelper.FindParentOfType<ListBoxItem>(e.OriginalSource as DependencyObject);
            if (listBoxItem != null && listBoxItem.IsSelected)
            {
                FireColorMouseDown(sender, e);
                e.Handled = true;
            }
        }

        public void ScrollColorItemIntoView(IColorItem colorItemToSelect)
        {
            Dispatcher.SafeDispatch(() =>
            {
                _colorGridListBox.ScrollIntoView(colorItemToSelect);
            });
        }

        public void ScrollColorItemIntoViewAndShowPopup(IColorItem colorItemToSelect)
        {
            ScrollColorItemIntoView(colorItemToSelect);
            // The popup is looked up by the item's Color, since the base matches color controls by
            // DataContext.
            ShowColorPopup(colorItemToSelect.Color);
        }

        /// <summary>
        /// Gets the index of the listboxitem as the coordinates of the point overlap the same listboxitem.
        /// </summary>
        public override int GetDragOverColorIndex(Point point)
        {
            // When the point falls in a gap, it searches left in 10-unit steps, then right, then
            // upward, and keeps the first item found.
            var colorIndex = GetListBoxItemIndex(point, xPointAdjustment: -10, yPointAdjustment: 0);
            if (colorIndex == -1)
            {
                colorIndex = GetListBoxItemIndex(point, xPointAdjustment: 10, yPointAdjustment: 0);
            }
            if (colorIndex == -1)
            {
                colorIndex = GetListBoxItemIndex(point, xPointAdjustment: 0, yPointAdjustment: -10);
            }

            return colorIndex;
        }

        private int GetListBoxItemIndex(Point point, int xPointAdjustment, int yPointAdjustment)
        {
            var colorIndex = -1;
            var adjustedPoint = point;

            // The walk stops when the point leaves this control's bounds. Every caller passes a
            // non-zero step, so each pass moves toward an edge and the loop ends.
            while (adjustedPoint.X >= 0 && adjustedPoint.X <= ActualWidth &&
                   adjustedPoint.Y >= 0 && adjustedPoint.Y <= ActualHeight)
            {
                var element = _colorGridListBox.InputHitTest(adjustedPoint);
                var listBoxItem = _controlHelper.FindParentOfType<ListBoxItem>(element as DependencyObject);
                if (listBoxItem == null)
                {
                    // No item here, so it steps on. For example, starting at X 55 with step -10,
                    // it tests 45, 35 and so on until it hits an item or X drops below 0.
                    adjustedPoint.X += xPointAdjustment;
                    adjustedPoint.Y += yPointAdjustment;
                }
                else
                {
                    // The item's DataContext gives the index in Items; IndexOf returns -1 if it is
                    // not present.
                    colorIndex = _colorGridListBox.Items.IndexOf(listBoxItem.DataContext);
                    break;
                }
            }

            return colorIndex;
        }

        private void OnColorListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _delegateHelper.Invoke(SelectionChanged);
        }

        #endregion
    }
}
