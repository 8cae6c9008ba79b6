/*
 * Builds and caches the list of bridge-to choices: a None entry first, then system color profiles
 * grouped by color space type in ValidProfileTypes order. Each run of records sharing a color
 * space name is preceded by a separator and a non-selectable header. The list is filled lazily on
 * the first read of BridgeToItems. Later it is rebuilt in place from the profile records it
 * already holds, either to add a missing record or to drop records missing on the local system,
 * and BridgeToItemsListChanged is raised through the delegate helper when a rebuild changes the
 * item count.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorUtility;
using WelroLio.Core.Config;
using WelroLio.Core.Events;
using WelroLio.Core.Interop;
using WelroLio.Core.Utility;
using WelroLio.Properties;

namespace WelroLio.Core.Models
{
    [InjectedSingleton]
    public class BridgeToItemListModel : IBridgeToItemListModel
    {
        /// <summary>
        /// Shared instance, so selection models can test for "none" by reference; its Name is
        /// refreshed when the culture is configured.
        /// </summary>
        public static readonly GenericNamedBridgeItem NoneBridgeToItem = new GenericNamedBridgeItem
        {
            Name = Resources.BridgeToItemListModel_Bridging_None,
        };

        public static readonly GenericNamedBridgeItem SeparatorBridgeToItem = new GenericNamedBridgeItem
        {
            Name = "---",
            IsAvailable = false,
            IsSeparator = true,
        };

        /// <summary>
        /// The order here sets the order of the groups in the list.
        /// </summary>
        private static readonly XRColorSpace[] ValidProfileTypes = 
        {
            XRColorSpace.Cmyk,
            XRColorSpace.FiveColor,
            XRColorSpace.SixColor,
            XRColorSpace.SevenColor,
            XRColorSpace.EightColor,
            XRColorSpace.Rgb,
        };

        public event Action BridgeToItemsListChanged;

        private readonly IProfileRecordReader _profileRecordReader;
        private readonly ILogger _logger;
        private readonly IDelegateHelper _delegateHelper;
        private readonly List<INamedBridgeItem> _bridgeToItems;

        public BridgeToItemListModel(IProfileRecordReader profileRecordReader, ILogger logger,
            IDelegateHelper delegateHelper, IEventAggregatorWrapper eventAggregator)
        {
            _profileRecordReader = profileRecordReader;
            _logger = logger;
            _delegateHelper = delegateHelper;
            _bridgeToItems = new List<INamedBridgeItem>();
            RegisterListeners(eventAggregator);
        }

        private static void RegisterListeners(IEventAggregatorWrapper eventAggregator)
        {
            // Static handler: each instance subscribes, but every call updates the same shared
            // None item.
            eventAggregator.Subscribe<CultureConfiguredEventPayload>(OnCultureConfigured);
        }

        private static void OnCultureConfigured(CultureConfiguredEventPayload e)
        {
            NoneBridgeToItem.Name = Resources.BridgeToItemListModel_Bridging_None; // Can be changed at RT if culture changed.
        }

        public IList<INamedBridgeItem> BridgeToItems
        {
            get
            {
                // Fills only when empty, so the first read loads system profiles and later reads
                // return the same cached list.
                FillEmptyBridgeToItemList();
                return _bridgeToItems;
            }
        }

        public IList<INamedBridgeItem> CmykBridgeToItems
        {
            get
            {
                // Returns a fresh list, so callers can change it without touching the cache; only
                // concrete ProfileRecord items pass, so None, separators and headers are left out.
                var cmykBridgeToItems = new List<INamedBridgeItem>(BridgeToItems.Where(
                    bridgeToItem => bridgeToItem is ProfileRecord &&
                                    ((ProfileRecord) bridgeToItem).ColorSpace == XRColorSpace.Cmyk));
                return cmykBridgeToItems;
            }
        }

        private void FillEmptyBridgeToItemList()
        {
            if (_bridgeToItems.Count > 0) return;
            
            var lastItemCount = AddNoneBridgeToItem();
            AddProfileBridgeToItems(ref lastItemCount);
        }

        private int AddNoneBridgeToItem()
        {
            _bridgeToItems.Add(NoneBridgeToItem);
            return _bridgeToItems.Count;
        }

        private void AddProfileBridgeToItems(ref int lastItemCount)
        {
            foreach (var profileType in ValidProfileTypes)
            {
                var profileRecords = _profileRecordReader.GetSystemProfilesOfColorSpace(profileType);
                AddProfileTypeBridgeToItems(profileRecords, ref lastItemCount);
            }

            _logger.InfoFormat("Done loading all {0} profile bridge to items.", _bridgeToItems.Count);
        }

        /// <summary>
        /// lastItemCount is the list index where the current group's header goes, and after each
        /// added record it equals the list count. Example: with only None present (count 1), the
        /// first record lands at index 1, then the header and separator are inserted at index 1,
        /// giving None, separator, header, record and lastItemCount 4. A later record with a new
        /// color space name gets its header inserted just before it in the same way.
        /// </summary>
        private void AddProfileTypeBridgeToItems(IEnumerable<IProfileRecord> profileRecords, ref int lastItemCount)
        {
            var sortedProfileRecords = new List<IProfileRecord>(profileRecords);
            sortedProfileRecords.Sort((x1, x2) => String.Compare(x1.Name, x2.Name, StringComparison.InvariantCultureIgnoreCase));
            // Reset for each profile type, so each type gets its own header even when names repeat
            // across types; a record whose ColorSpaceName is null matches this starting value and
            // gets no header.
            string lastColorSpaceName = null;

            foreach (var eachProfileRecord in sortedProfileRecords)
            {
                _bridgeToItems.Add(eachProfileRecord);
                if (lastColorSpaceName == eachProfileRecord.ColorSpaceName)
                {
                    lastItemCount++;
                }
                else
                {
                    lastColorSpaceName = eachProfileRecord.ColorSpaceName;
                    AddSeparatorAndHeaderIfNecessary(ref lastItemCount, lastColorSpaceName);
                }
            }
        }

        private void AddSeparatorAndHeaderIfNecessary(ref int lastItemCount, string headerName)
        {
            if (BridgeToItems.Count > lastItemCount)
            {
                AddSeparatorAndHeader(lastItemCount, headerName);
                lastItemCount = BridgeToItems.Count;
            }
        }

        private void AddSeparatorAndHeader(int insertIndex, string headerName)
        {
            _bridgeToItems.Insert(insertIndex, new GenericNamedBridgeItem { Name = headerName, IsAvailable = false });
            // Inserting the header first and then the separator at the same index puts the
            // separator above the header.
            _bridgeToItems.Insert(insertIndex, SeparatorBridgeToItem);
        }

        public INamedBridgeItem FindEquivalentItem(INamedBridgeItem bridgeToItem)
        {
            foreach (var eachItem in BridgeToItems)
            {
                if (eachItem.Equals(bridgeToItem))
                    return eachItem;
            }
            return null;
        }

        public void EnsureBridgeToItemsIncludes(INamedBridgeItem bridgeToItem)
        {
            // Contains uses the items' Equals, so an equal but different instance counts as
            // present.
            if (BridgeToItems.Contains(bridgeToItem)) return;

            FillBridgeToItemListFromCurrentItems(bridgeToItem);
        }

        private void FillBridgeToItemListFromCurrentItems(INamedBridgeItem bridgeToItemToAdd = null)
        {
            var profileRecordToAdd = bridgeToItemToAdd as IProfileRecord;

            // Only profile records can be merged in; any other non-null item throws
            // ApplicationException.
            if (bridgeToItemToAdd != null && profileRecordToAdd == null)
                throw new ApplicationException("This method currently only supports adding missing profile records.");

            // Keeps only profile records, because None, separators and headers are regenerated by
            // the rebuild below. Reading BridgeToItems here also loads system profiles if the list
            // was never filled.
            var existingProfileRecords = 
                BridgeToItems.Where(eachItem => eachItem is IProfileRecord).Select(eachItem => (IProfileRecord)eachItem).
                ToList();
            var originalCount = _bridgeToItems.Count;
            _bridgeToItems.Clear();
            var lastItemCount = AddNoneBridgeToItem();

            foreach (var eachProfileType in ValidProfileTypes)
            {
                var typeToDisplay = eachProfileType;
                var profileRecordsToDisplay = 
                    existingProfileRecords.Where(eachProfileRecord => eachProfileRecord.ColorSpace == typeToDisplay).
                    ToList();

                if (profileRecordToAdd != null && typeToDisplay == profileRecordToAdd.ColorSpace)
                {
                    // The added record is sorted into its own type's group; a record whose
                    // ColorSpace is not in ValidProfileTypes is not added.
                    profileRecordsToDisplay.Add(profileRecordToAdd);
                }

                AddProfileTypeBridgeToItems(profileRecordsToDisplay, ref lastItemCount);
            }

            // Only a change in count is reported; a rebuild that reorders items without changing
            // the count raises nothing.
            if (_bridgeToItems.Count != originalCount)
            {
                _delegateHelper.Invoke((Action)BridgeToItemsListChanged);
            }
            
        }
        
        public IList<INamedBridgeItem> RemoveItemsMissingOnLocalSystem()
        {
            var itemsToRemove = new List<INamedBridgeItem>(BridgeToItems.Where(eachItem => eachItem != null && 
                eachItem.IsMissingOnLocalSystem));

            // Removes from the cached list itself, since BridgeToItems returns it directly.
            foreach (var eachProfile in itemsToRemove)
            {
                BridgeToItems.Remove(eachProfile);
            }

            var countAfterRemoval = _bridgeToItems.Count;
            // The rebuild drops the headers and separators of groups left empty.
            FillBridgeToItemListFromCurrentItems();
            // If the rebuild changed the count it has already raised the event, so the event is
            // raised here only otherwise, giving at most one notification per call.
            if (itemsToRemove.Count > 0 && _bridgeToItems.Count == countAfterRemoval)
            {
                _delegateHelper.Invoke((Action)BridgeToItemsListChanged);
            }
            return itemsToRemove;
        }
    }
}
