/*
 * Restores a loaded UserState into the running application, the reverse of the generator. Palette
 * items that hold no palette are pruned from both saved trees. The remaining top-level items are
 * appended to the live bridge and user root containers. Delta E tolerances, stored bridge links
 * and the selected illuminant are then applied, in that order.
 */
using System.Reflection;
using log4net;
using WelroLio.Core.Bridging;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.StateTrackers;
using StructureMap;

namespace WelroLio.Core.Config
{
    [InjectedSingleton]
    public class UserStateProcessor : IUserStateProcessor
    {
        private readonly IItemStateTracker _itemStateTracker;
        private readonly IPaletteDictionary _paletteDictionary;
        private readonly IIlluminantStateTracker _illuminantStateTracker;
        private readonly IDeltaEToleranceTracker _deltaEToleranceTracker;
        private readonly IBridgeToItemNameResolver _bridgeToItemNameResolver;
        
        public UserStateProcessor(IItemStateTracker itemStateTracker, 
            IPaletteDictionary paletteDictionary, 
            IIlluminantStateTracker illuminantStateTracker, 
            IDeltaEToleranceTracker deltaEToleranceTracker,
            IBridgeToItemNameResolver bridgeToItemNameResolver)
        {
            _itemStateTracker = itemStateTracker;
            _paletteDictionary = paletteDictionary;
            _illuminantStateTracker = illuminantStateTracker;
            _deltaEToleranceTracker = deltaEToleranceTracker;
            _bridgeToItemNameResolver = bridgeToItemNameResolver;
        }

        public void SetDataFromUserState(UserState userState)
        {
            // Pruning comes before copying so empty palette items never reach the live trees.
            RemoveNullPaletteItems(userState.BridgePaletteContainer);
            RemoveNullPaletteItems(userState.UserPaletteContainer);

            // Items are appended, not replacing what the root containers already hold, and the
            // bridge links are applied only after this copy.
            CopyItemsToRootItem(userState.BridgePaletteContainer, _itemStateTracker.BridgePalettesRootItem);
            CopyItemsToRootItem(userState.UserPaletteContainer, _itemStateTracker.UserPalettesRootItem);

            ApplyDeltaEToleranceSettings(userState);
            ApplyStoredBridgeSettings(userState);
            SetIlluminantColorFromKey(userState.IlluminantColorKey);
        }

        private static void RemoveNullPaletteItems(ContainerItem containerItem)
        {
            // Walks backwards so RemoveAt does not shift items not yet visited. For [empty
            // palette, container, palette], index 2 is kept, index 1 is recursed into and index 0
            // is removed.
            for (int index = containerItem.Items.Count - 1; index > -1; index--)
            {
                var paletteItem = containerItem.Items[index] as PaletteItem;
                if (paletteItem != null)
                {
                    if (paletteItem.Palette == null)
                    {
                        containerItem.Items.RemoveAt(index);
                    }
                }
                else
                {
                    var childContainer = containerItem.Items[index] as ContainerItem;
                    if (childContainer != null)
                    {
                        RemoveNullPaletteItems(childContainer);
                    }
                }
            }
        }

        private static void CopyItemsToRootItem(ContainerItem sourceContainer, ContainerItem rootContainer)
        {
            foreach (var item in sourceContainer.Items)
            {
                rootContainer.Items.Add(item);
            }
        }

        private void ApplyStoredBridgeSettings(UserState userState)
        {
            foreach (var itemPair in userState.ItemBridgeStates)
            {
                // Looked up by the stored ObjectId; when the lookup yields null, that entry is
                // skipped and its bridge is not restored.
                var palette = _paletteDictionary[itemPair.Key];
                if (palette != null)
                {
                    var bridgeToState = itemPair.Value;
                    // Each stored field, including the original file version, is passed on to the
                    // resolver.
                    _bridgeToItemNameResolver.ResolveOrSetMissing(palette, bridgeToState.BridgeToItemName, bridgeToState.BridgeToItemObjectId, bridgeToState.BridgeToItemFileLocation, bridgeToState.BridgeToItemFileName, bridgeToState.BridgeToMode, bridgeToState.BridgeToItemFileVersion);
                }
            }
        }

       /// <summary>
       /// Static fields initialise in textual order, so IsLogErrorEnabled relies on Log being
       /// declared first.
       /// </summary>
       private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;
        private void SetIlluminantColorFromKey(string illuminantKey)
        {
            // A null key keeps the current illuminant selection.
            if (illuminantKey == null)
            {
                return;
            }

            // Resolved from the container at call time rather than injected.
            var illuminantDictionary = InjectionContainerHolder.GetInstance<IIlluminantDictionary>();

            // An unknown key is logged and ignored, again leaving the current selection in place.
            if (!illuminantDictionary.ContainsIlluminant(illuminantKey))
            {
                if (IsLogErrorEnabled)
                {
                    Log.ErrorFormat("Unable to set selected illuminant to [{0}] because this key was not found.", illuminantKey);
                }
                return;
            }
            _illuminantStateTracker.SelectedIlluminant = illuminantDictionary[illuminantKey];

        }

        private void ApplyDeltaEToleranceSettings(UserState userState)
        {
            // The stored tolerances are added before the saved selection is assigned.
            _deltaEToleranceTracker.AddTolerances(userState.DeltaETolerances);
            _deltaEToleranceTracker.SelectedTolerance = userState.SelectedDeltaETolerance;
        }
    }
}
