using System.Windows;

namespace WelroLio.UI.Controls
{
    /// <summary>
    /// Arguments of the ItemSelected routed event: the index of the item that became selected.
    /// </summary>
    public class ItemSelectedEventArgs : RoutedEventArgs
    {
        public ItemSelectedEventArgs(RoutedEvent routedEvent, object source, int selectedItemIndex)
            : base(routedEvent, source)
        {
            SelectedItemIndex = selectedItemIndex;
        }

        public int SelectedItemIndex { get; private set; }
    }
}
