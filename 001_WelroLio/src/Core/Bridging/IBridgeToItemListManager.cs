/*
 * Holds the observable bridge-to items and the list of bridge palettes. The list can be cleared,
 * and a bridge palette can be added by name and returned. An event reports when the list has been
 * populated.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Bridging
{
    public interface IBridgeToItemListManager
    {
        event Action BridgeToItemListPopulated;
        ObservableCollection<INamedBridgeItem> BridgeToItems { get; }
        List<Palette> BridgePalettes { get; }
        void ClearList();
        Palette AddBridgePaletteToList(string bridgePaletteName);
    }
}
