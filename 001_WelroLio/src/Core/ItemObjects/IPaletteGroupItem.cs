/*
 * Declares a palette group item whose items are palette items, adding the underlying PaletteGroup
 * and a description.
 */
using System.ComponentModel;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Models;

namespace WelroLio.Core.ItemObjects
{
    public interface IPaletteGroupItem : IItemGroup<IPalette, IPaletteItem>, INotifyPropertyChanged
    {
        PaletteGroup PaletteGroup { get; }
        string Description { get; }
    }
}
