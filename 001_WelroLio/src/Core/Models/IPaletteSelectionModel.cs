/*
 * Declares palette selection within a context, with a PaletteSelected event that carries the
 * palette.
 */
using System;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Models
{
    public interface IPaletteSelectionModel : ISelectionInContextModelBase
    {
        event Action<IPalette> PaletteSelected;
        IPalette SelectedPalette { get; set; }
        bool HasSelectedPalette { get; }
    }
}
