/*
 * Declares the selection contract shared by list items. ISelectable has a SelectionChanged event
 * that carries an ISelectable. ISelectableItem adds a covariant data item, a name, a separator
 * flag and an Unselect call.
 */
using System;
using System.ComponentModel;
using System.Windows;
using WelroLio.UI.Views;

namespace WelroLio.Core.ItemObjects
{
    public interface ISelectable
    {
        event Action<ISelectable> SelectionChanged;
        bool IsSelected { get; set; }
        bool CanBeUnselectedViaProperty { get; set; }
    }

    public interface ISelectableItem<out T> : INotifyPropertyChanged, ISeparatableItem, ISelectable where T: class
    {
        T DataItem { get; }
        string Name { get; set; }
        bool IsSeparator { get; set; }
        void Unselect();
    }
}
