/*
 * Keeps the list of choices for automatic bridging, and the currently chosen one, in step with the
 * bridge-to items and the saved options. The list starts with a None item, then a separator and
 * one lightweight copy per system palette or palette set. It is built on first read and discarded
 * whenever the bridge-to item collection changes. The selection is resolved lazily from the
 * option's stored name, falling back to the first palette when auto-bridging is required and to
 * None otherwise. A change to that option re-runs the choice, and Dispose detaches both event
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

using WelroLio.Core.Bridging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.StateTrackers;

namespace WelroLio.Core.StateTrackers
{
    [InjectedSingleton]
    public class AutoBridgeToStateTracker: IAutoBridgeToStateTracker, IDisposable
    {
        private readonly IBridgeToItemListManager _bridgeToItemListManager;
        private readonly IAppLevelModel _appLevelModel;
        private readonly IOptionsModel _optionsModel;
        /// <summary>
        /// A private clone of the shared None item, so that its availability can be set here and
        /// reference checks can tell it apart from every other entry.
        /// </summary>
        private readonly GenericNamedBridgeItem _noneBridgeToItem;

        private bool _disposed;
        private List<INamedBridgeItem> _autoBridgeToItems;
        private bool _isInitializingItems;
        private INamedBridgeItem _autoBridgeToItem;

        public AutoBridgeToStateTracker(IBridgeToItemListManager bridgeToItemListManager, IAppLevelModel appLevelModel, IOptionsModel optionsModel)
        {
            _bridgeToItemListManager = bridgeToItemListManager;
            _appLevelModel = appLevelModel;
            _optionsModel = optionsModel;
            _optionsModel.PropertyChanged += OnOptionsModelPropertyChanged;

            _noneBridgeToItem = BridgeToItemListManager.NoneBridgeToItem.Clone();
            // None is offered only when the application does not require auto-bridging; this is
            // read once, at construction.
            _noneBridgeToItem.IsAvailable = !IsAutoBridgeToRequired;

            _bridgeToItemListManager.BridgeToItems.CollectionChanged += OnBridgeToItemsCollectionChanged;
        }

        ~AutoBridgeToStateTracker()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            // The flag makes a second Dispose call do nothing; both the explicit and the finalizer
            // path detach the two handlers from the services.
            if (!_disposed)
            {
                _optionsModel.PropertyChanged -= OnOptionsModelPropertyChanged;
                _bridgeToItemListManager.BridgeToItems.CollectionChanged -= OnBridgeToItemsCollectionChanged;

                _disposed = true;
                if (disposing)
                {
                    // After an explicit Dispose, the finalizer no longer needs to run.
                    System.GC.SuppressFinalize(this);
                }
            }
        }

        public List<INamedBridgeItem> AutoBridgeToItems
        {
            get
            {
                if (_autoBridgeToItems == null)
                {
                    InitAutoBridgeToItems();
                }
                return _autoBridgeToItems;
            }
        }

        private void InitAutoBridgeToItems()
        {
            // While this is set, collection-change notifications are ignored, so they cannot null
            // the list that is being built.
            _isInitializingItems = true;
            _autoBridgeToItems = new List<INamedBridgeItem>
            {
                _noneBridgeToItem
            };

            // Keeps system palettes and palette sets. The query is lazy, so Count and the loop
            // below each enumerate the source collection.
            var systemPalettes = _bridgeToItemListManager.BridgeToItems
                .Where(bridgeToItem => (bridgeToItem is Palette && ((Palette)bridgeToItem).PaletteType == PaletteTypes.System)
                    || bridgeToItem is PaletteSet);
            if (systemPalettes.Count() > 0)
            {
                // The separator goes in only when at least one palette follows it, which gives the
                // layout None, separator, palettes.
                _autoBridgeToItems.Add(BridgeToItemListManager.SeparatorBridgeToItem);
                foreach (INamedBridgeItem bridgeToItem in systemPalettes)
                {
                    // Each entry is a new item that carries only the source's bridge mode,
                    // ObjectId and Name; NonClonedAutoBridgeToItem maps back to the source by
                    // ObjectId.
                    var autoBridgeToItem = new GenericNamedBridgeItem(bridgeToItem.BridgeToMode)
                    {
                        ObjectId = bridgeToItem.ObjectId,
                        Name = bridgeToItem.Name
                    };
                    _autoBridgeToItems.Add(autoBridgeToItem);
                }
            }

            _isInitializingItems = false;
        }

        public INamedBridgeItem AutoBridgeToItem
        {
            get
            {
                if (_autoBridgeToItem == null)
                {
                    InitAutoBridgeToItem();
                }
                return _autoBridgeToItem;
            }
            set
            {
                _autoBridgeToItem = value;
                // Once the field is set, the getter returns the new item, so this compares the
                // stored option name with the new selection's name. The name is written only when
                // they differ, which stops any change notification from the options model from
                // re-running selection again and again.
                if (_optionsModel.AutoBridgeToItemName != AutoBridgeToItem.Name)
                {
                    _optionsModel.AutoBridgeToItemName = AutoBridgeToItem.Name;
                }
            }
        }

        private bool IsNoneAutoBridgeToItemSelected
        {
            get { return ReferenceEquals(AutoBridgeToItem, _noneBridgeToItem); }
        }

        public INamedBridgeItem NonClonedAutoBridgeToItem
        {
            get
            {
                if (IsNoneAutoBridgeToItemSelected)
                {
                    return BridgeToItemListManager.NoneBridgeToItem;
                }

                // First throws if no bridge-to item has the selected ObjectId, so the selected
                // copy must still have a source in the manager's collection.
                var bridgeToItem = _bridgeToItemListManager.BridgeToItems.First(x => x.ObjectId == AutoBridgeToItem.ObjectId);
                return bridgeToItem;
            }
        }

        public bool IsAutoBridgeToRequired
        {
            get { return _appLevelModel.IsAutoBridgeToRequired; }
        }

        public bool IsAutoBridgeToEnabled
        {
            get { return !ReferenceEquals(AutoBridgeToItem, _noneBridgeToItem); }
        }

        private void InitAutoBridgeToItem()
        {
            // A count of one means only None exists, because no system palette or palette set was
            // found.
            if (AutoBridgeToItems.Count == 1)
            {
                AutoBridgeToItem = _noneBridgeToItem;
                return;
            }

            // The saved name is matched against the entries by Name, and the first match wins.
            if (_optionsModel.AutoBridgeToItemName != _noneBridgeToItem.Name)
            {
                foreach (INamedBridgeItem autoBridgeToItem in AutoBridgeToItems)
                {
                    if (autoBridgeToItem.Name == _optionsModel.AutoBridgeToItemName)
                    {
                        AutoBridgeToItem = autoBridgeToItem;
                        return;
                    }
                }
            }

            // With the layout None, separator, palettes, index 2 is the first palette. It exists
            // whenever the count is above one, which the check above guarantees.
            AutoBridgeToItem = IsAutoBridgeToRequired ? AutoBridgeToItems[2] : _noneBridgeToItem;
        }

        private void OnOptionsModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "AutoBridgeToItemName")
            {
                // Reselects from the new saved name; the setter writes the name back only if it
                // differs.
                InitAutoBridgeToItem();
            }
        }

        private void OnBridgeToItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_isInitializingItems)
            {
                // Ignore notifications from item clone
                return;
            }

            // Dropping the list makes the next read of AutoBridgeToItems rebuild it from the
            // current collection.
            _autoBridgeToItems = null;
        }
    }
}
