/*
 * Declares a selectable color item that can also act as a placeholder. It has a settable type and
 * token and a call that raises a color change notice.
 */
using System.ComponentModel;
using WelroLio.Core.ColorObjects;
using WelroLio.UI.Views;

namespace WelroLio.Core.ItemObjects
{
    public interface IColorItem : ISelectableItem<IColor>, INotifyPropertyChanged, ISeparatableItem, ISelectable
    {
        IColor Color { get; }
        void NotifyColorChanged();
        ColorItemTypes ColorItemType { get; set; }
        bool IsPlaceholder { get; }
        string PlaceholderToken { get; set; }
    }
}
