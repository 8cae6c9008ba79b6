/*
 * Declares the list of bridge target items, which has a CMYK subset, a change event, lookup of an
 * equivalent item and an ensure-included call. It also has a call that removes items missing on
 * the local system and returns a list.
 */
using System;
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Models
{
    public interface IBridgeToItemListModel
    {
        event Action BridgeToItemsListChanged;
        IList<INamedBridgeItem> BridgeToItems { get; }
        IList<INamedBridgeItem> CmykBridgeToItems { get; }
        INamedBridgeItem FindEquivalentItem(INamedBridgeItem bridgeToItem);
        void EnsureBridgeToItemsIncludes(INamedBridgeItem bridgeToItem);
        IList<INamedBridgeItem> RemoveItemsMissingOnLocalSystem();
    }
}
