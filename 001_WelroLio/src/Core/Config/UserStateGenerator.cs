/*
 * Builds a UserState snapshot of the current session for saving. The bridge and user palette root
 * containers are stored by reference and the selected illuminant by its key. The selected
 * tolerance and every custom Delta E tolerance are stored as clones. A bridge state is added for
 * each bridged palette found by walking four palette trees, keyed in the state's dictionary by the
 * palette's ObjectId.
 */
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.StateTrackers;
using StructureMap;

namespace WelroLio.Core.Config
{
    [InjectedSingleton]
    public class UserStateGenerator : IUserStateGenerator
    {
        private readonly IItemStateTracker _itemStateTracker;
        private readonly ISelectedIlluminantProvider _selectedIlluminantProvider;
        private readonly IDeltaEToleranceTracker _deltaEToleranceTracker;

        public UserStateGenerator(IItemStateTracker itemStateTracker,
                                  ISelectedIlluminantProvider selectedIlluminantProvider, 
                                  IDeltaEToleranceTracker deltaEToleranceTracker)
        {
            _itemStateTracker = itemStateTracker;
            _selectedIlluminantProvider = selectedIlluminantProvider;
            _deltaEToleranceTracker = deltaEToleranceTracker;
        }

        public UserState Generate()
        {
            var userState = new UserState
            {
                BridgePaletteContainer = _itemStateTracker.BridgePalettesRootItem,
                UserPaletteContainer = _itemStateTracker.UserPalettesRootItem,
                IlluminantColorKey = _selectedIlluminantProvider.SelectedIlluminant.Key
            };

            StoreDeltaETolerances(userState);
            StoreItemBridgeStates(userState.ItemBridgeStates);

            return userState;
        }

        private void StoreDeltaETolerances(UserState userState)
        {
            // Clones keep the saved state apart from the tracker's live tolerance objects; apart
            // from the selected one, non-custom tolerances are not stored.
            userState.SelectedDeltaETolerance = _deltaEToleranceTracker.SelectedTolerance.Clone();
            var customDeltaETolerances = _deltaEToleranceTracker.Tolerances.Where((tolerances) => tolerances.IsCustomTolerance).Select((tolerances) => tolerances.Clone());
            userState.DeltaETolerances.AddRange(customDeltaETolerances);
        }

        private void StoreItemBridgeStates(IDictionary<string, ItemBridgeState> itemBridgeStates)
        {
            // The bridge palette tree is not walked here. Order matters for duplicates: the first
            // palette seen with a given ObjectId wins, so system palettes take precedence over
            // device, resource and user ones.
            StoreItemBridgeStates(itemBridgeStates, _itemStateTracker.SystemPalettesRootItem);
            StoreItemBridgeStates(itemBridgeStates, _itemStateTracker.DevicePalettesRootItem);
            StoreItemBridgeStates(itemBridgeStates, _itemStateTracker.ResourcePalettesRootItem);
            StoreItemBridgeStates(itemBridgeStates, _itemStateTracker.UserPalettesRootItem);
        }

        private static void StoreItemBridgeStates(IDictionary<string, ItemBridgeState> itemBridgeStates, ContainerItem containerItem)
        {
            // Depth-first: nested containers are searched recursively. Items that are neither
            // containers nor palette items are skipped, as are palettes without a bridge.
            foreach (var childItem in containerItem.Items)
            {
                var childContainer = childItem as ContainerItem;
                if (childContainer != null)
                {
                    StoreItemBridgeStates(itemBridgeStates, childContainer);
                }
                else
                {
                    var childPaletteItem = childItem as PaletteItem;
                    if (childPaletteItem != null && childPaletteItem.Palette.HasBridgeToItem)
                    {
                        var palette = childPaletteItem.Palette;
                        var itemPath = palette.ObjectId;
                        // Guards against a repeated ObjectId, which IDictionary.Add would reject.
                        if (!itemBridgeStates.ContainsKey(itemPath))
                        {
                            var bridgeToItem = palette.BridgeToItem;
                            // Records the bridge mode, the target's name, ObjectId, file location
                            // and file name, plus the palette's original file version of the
                            // target.
                            itemBridgeStates.Add(itemPath, new ItemBridgeState(bridgeToItem.BridgeToMode, bridgeToItem.Name, bridgeToItem.ObjectId, bridgeToItem.FileLocation, bridgeToItem.FileName, palette.BridgeToItemOriginalFileVersion));
                        }
                    }
                }
            }
        }
    }
}
