/*
 * Shows a color popup for one grid row after bringing that row on screen.
 * ScrollRowIntoViewAndShowPopup sends its work through the dispatcher. It scrolls the list box to
 * the row and fetches the row's ListBoxItem container, forcing one layout pass if virtualization
 * has not yet made it. It then shows the popup at once or waits for the container's Loaded event.
 * The waiting handler is kept in a field so ShowColorPopupBasedOnRow can detach it when it fires,
 * and the two overrides hand the named XAML parts to the base class.
 */
using System.Windows;
using System.Windows.Controls;

using WelroLio.Core.ColorObjects;
using WelroLio.UI.Core;

namespace WelroLio.UI.Controls
{
    public partial class ColorGridControl : IColorGridView
    {
        #region Declarations

        /// <summary>
        /// Holds the Loaded handler attached while waiting for a row container to load; it is null
        /// when nothing is pending.
        /// </summary>
        private RoutedEventHandler _listBoxItemLoadedDelegate;

        #endregion

        public ColorGridControl()
        {
            InitializeComponent();
        }

        protected override ContentControl GetContentControl()
        {
            return _contentControl;
        }

        protected override ListBox GetColorDataListBox()
        {
            return _colorGridRowsListBox;
        }

        #region IColorGridView Members

        /// <summary>
        /// Scrolls the given <see cref="IColorGridRow"/> into view and then shows a color popup
        /// containing the given <see cref="IColor"/>.
        /// </summary>
        public void ScrollRowIntoViewAndShowPopup(IColorGridRow colorGridRow, IColor color)
        {
            Dispatcher.SafeDispatch(() =>
                {
                    _colorGridRowsListBox.ScrollIntoView(colorGridRow);

                    var listBoxItem = (ListBoxItem)_colorGridRowsListBox.ItemContainerGenerator.ContainerFromItem(colorGridRow);
                    if (listBoxItem == null)
                    {
                        // A virtualized row far out of view has no container until layout runs.
                        _colorGridRowsListBox.UpdateLayout();
                        listBoxItem = (ListBoxItem)_colorGridRowsListBox.ItemContainerGenerator.ContainerFromItem(colorGridRow);
                        if (listBoxItem == null)
                        {
                            // If a layout pass still produced no container, the popup is silently
                            // not shown.
                            return;
                        }
                    }
                    // An item that is already loaded will not raise Loaded again, so the popup is
                    // shown directly; otherwise showing it is deferred until Loaded.
                    if (listBoxItem.IsLoaded)
                    {
                        ShowColorPopupBasedOnRow(listBoxItem, color);
                    }
                    else
                    {
                        _listBoxItemLoadedDelegate = (_, __) =>
                            ShowColorPopupBasedOnRow(listBoxItem, color);
                        listBoxItem.Loaded += _listBoxItemLoadedDelegate;
                    }
                });
        }

        private void ShowColorPopupBasedOnRow(ListBoxItem listBoxItem, IColor color)
        {
            // Detaching the stored handler here makes a deferred Loaded handler run only once, and
            // clearing the field marks that nothing is pending.
            if (_listBoxItemLoadedDelegate != null)
            {
                listBoxItem.Loaded -= _listBoxItemLoadedDelegate;
                _listBoxItemLoadedDelegate = null;
            }

            ShowColorPopup(color);
        }

        #endregion
    }
}
