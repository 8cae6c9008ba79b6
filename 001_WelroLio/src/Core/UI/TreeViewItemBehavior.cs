using System.Windows;
using System.Windows.Controls;

namespace WelroLio.Core.UI
{
    /// <summary>
    /// Adds an attached bool property to TreeViewItem that, when true, scrolls the item into view
    /// each time it is expanded.
    /// </summary>
    public static class TreeViewItemBehavior
    {
        #region IsBroughtIntoViewWhenExpanded

        /// <summary>
        /// Defaults to false; the change callback attaches or detaches the Expanded handler.
        /// </summary>
        public static readonly DependencyProperty IsBroughtIntoViewWhenExpandedProperty =
            DependencyProperty.RegisterAttached("IsBroughtIntoViewWhenExpanded", typeof(bool),
            typeof(TreeViewItemBehavior), new UIPropertyMetadata(false, OnIsBroughtIntoViewWhenExpandedChanged));

        public static bool GetIsBroughtIntoViewWhenExpanded(TreeViewItem treeViewItem)
        {
            return (bool)treeViewItem.GetValue(IsBroughtIntoViewWhenExpandedProperty);
        }

        public static void SetIsBroughtIntoViewWhenExpanded(TreeViewItem treeViewItem, bool value)
        {
            treeViewItem.SetValue(IsBroughtIntoViewWhenExpandedProperty, value);
        }

        /// <summary>
        /// Setting true adds the handler and setting false removes it, so toggling never stacks
        /// handlers. Values set on anything other than a TreeViewItem are ignored.
        /// </summary>
        static void OnIsBroughtIntoViewWhenExpandedChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            var item = depObj as TreeViewItem;
            if (item == null)
                return;

            if (!(e.NewValue is bool))
                return;

            if ((bool)e.NewValue)
                item.Expanded += OnTreeViewItemExpanded;
            else
                item.Expanded -= OnTreeViewItemExpanded;
        }

        static void OnTreeViewItemExpanded(object sender, RoutedEventArgs e)
        {
            // Expanded bubbles up through parent items that may also have the handler. Comparing
            // sender with OriginalSource lets only the item that actually expanded bring itself
            // into view.
            if (!ReferenceEquals(sender, e.OriginalSource))
                return;

            var item = e.OriginalSource as TreeViewItem;
            if (null != item)
                item.BringIntoView();
        }

        #endregion
    }
}
