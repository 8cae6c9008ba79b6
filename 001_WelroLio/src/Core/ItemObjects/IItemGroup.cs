/*
 * Declares a named group of observable items that can be enabled or disabled and is built over
 * data items. T is contravariant and limited to classes implementing INamedIdentifiedItem, and
 * each TItem must wrap a T through ISelectableItem.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.ItemObjects
{
    public interface IItemGroup<in T, TItem> : INotifyPropertyChanged
        where T : class, INamedIdentifiedItem
        where TItem : ISelectableItem<T>
    {
        string Name { get; set; }
        bool IsEnabled { get; set; }
        ObservableCollection<TItem> Items { get; }
        TItem GetItemFromData(T dataItem);
    }
}
