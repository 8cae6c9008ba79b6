/*
 * Joins a named, identified item with the selected delta E tolerance and illuminant. It adds the
 * item it bridges to, that item's file status and whether the original color may be shown, and
 * raises property change notifications.
 */
using System.ComponentModel;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.StateTrackers;

namespace WelroLio.Core.ColorObjects
{
    public interface IBridgedColorConditionsProvider : INamedIdentifiedItem, ISelectedDeltaEToleranceProvider, ISelectedIlluminantProvider, INotifyPropertyChanged
    {
        INamedBridgeItem BridgeToItem { get; }
        bool HasBridgeToItem { get; }
        ItemFileStatuses BridgeToItemStatus { get; }
        bool IsOriginalColorDisplayAllowed { get; }
    }
}
