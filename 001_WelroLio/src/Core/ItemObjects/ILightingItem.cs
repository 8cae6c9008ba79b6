/*
 * Declares a selectable list item whose data item is a lighting color spec.
 */
using System.ComponentModel;
using WelroLio.Core.ColorObjects;
using WelroLio.UI.Views;

namespace WelroLio.Core.ItemObjects
{
    public interface ILightingItem : ISelectableItem<IColorSpec>, INotifyPropertyChanged, ISeparatableItem, ISelectable
    {
        IColorSpec Lighting { get; }
    }
}
