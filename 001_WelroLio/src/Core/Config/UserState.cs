/*
 * Serializable per-user settings: the bridge and user palette containers, the selected illuminant
 * key and delta-E tolerance, the list of tolerances, and bridge states keyed by item ObjectId.
 * Both collections are created lazily on first read, so their getters return an empty collection
 * rather than null even when the backing field was never set.
 */
using System;
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ItemObjects;

namespace WelroLio.Core.Config
{
    [Serializable]
    public class UserState
    {
        private IDictionary<string, ItemBridgeState> _itemBridgeStates; // Key is item.ObjectId
        private List<DeltaETolerance> _deltaETolerances;

        public virtual ContainerItem BridgePaletteContainer { get; set; }
        public virtual ContainerItem UserPaletteContainer { get; set; }
        public virtual string IlluminantColorKey { get; set; }
        public virtual DeltaETolerance SelectedDeltaETolerance { get; set; }
        /// <summary>
        /// There is no setter, so callers change the list in place through the returned reference,
        /// which is the same instance on every read after the first.
        /// </summary>
        public virtual List<DeltaETolerance> DeltaETolerances
        {
            get
            {
                if (_deltaETolerances == null)
                {
                    _deltaETolerances = new List<DeltaETolerance>();
                }
                return _deltaETolerances;
            }
        }

        /// <summary>
        /// Reads go through this getter, which creates the dictionary only when the field is still
        /// null.
        /// </summary>
        public virtual IDictionary<string, ItemBridgeState> ItemBridgeStates
        {
            get
            {
                if (_itemBridgeStates == null)
                {
                    _itemBridgeStates = new Dictionary<string, ItemBridgeState>();
                }
                return _itemBridgeStates;
            }
        }
    }
}
