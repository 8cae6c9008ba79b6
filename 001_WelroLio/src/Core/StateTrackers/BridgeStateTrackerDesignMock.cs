/*
 * Supplies fixed bridge data for the designer: three named items, with the first always reported
 * as current, and bridging always enabled and available. No state ever changes, because the setter
 * and Dispose do nothing.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.StateTrackers
{
    /// <summary>
    /// Design-time stand-in for the bridge state tracker, exposing a fixed set of bridge items.
    /// </summary>
    public class BridgeStateTrackerDesignMock : IBridgeStateTracker
    {
        private readonly GenericNamedBridgeItem _currentBridgeToItem;

        private readonly ObservableCollection<INamedBridgeItem> _bridgeToItems;

        public BridgeStateTrackerDesignMock()
        {
            _currentBridgeToItem = new GenericNamedBridgeItem {Name = "Bridge Item 1"};

            _bridgeToItems = new ObservableCollection<INamedBridgeItem>
            {
                _currentBridgeToItem,
                new GenericNamedBridgeItem {Name = "Bridge Item 2"},
                new GenericNamedBridgeItem {Name = "Bridge Item 3"},
            };
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Starting the event with an empty handler means it is never null, so raising it needs no
        /// null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (o, e) => { };

        public ObservableCollection<INamedBridgeItem> BridgeToItems
        {
            get { return _bridgeToItems; }
        }

        public bool IsBridgingEnabled
        {
            get { return true; }
        }

        public bool IsBridgingAvailable
        {
            get { return true; }
        }

        public INamedBridgeItem CurrentBridgeToItem
        {
            get { return _currentBridgeToItem; }
            // Assignments are ignored, so the getter keeps returning the first item.
            set { }
        }
    }
}
