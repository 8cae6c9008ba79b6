/*
 * Declares a selectable palette list item that reports whether it is a palette or a label.
 */
using System.ComponentModel;
using WelroLio.Core.ColorObjects;
using WelroLio.UI.Views;

namespace WelroLio.Core.ItemObjects
{
    public interface IPaletteItem : ISelectableItem<IPalette>, INotifyPropertyChanged, ISeparatableItem, ISelectable
    {
        IPalette Palette { get; }
        bool IsPalette { get; }
        bool IsLabel { get; }
    }
}
