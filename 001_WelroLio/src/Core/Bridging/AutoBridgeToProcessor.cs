using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.StateTrackers;

namespace WelroLio.Core.Bridging
{
    /// <summary>
    /// This is a class that updates palettes to automatically bridge, or not, to the auto bridge item according to the auto bridge settings. 
    /// </summary>
    [InjectedSingleton]
    public class AutoBridgeToProcessor : IAutoBridgeToProcessor
    {
        private readonly IBridgeProcessPaletteTaskManager _bridgeProcessPaletteTaskManager;
        private readonly IAutoBridgeToStateTracker _autoBridgeToStateTracker;
        private readonly IBridgeToItemStatusDeterminer _bridgeToItemStatusDeterminer;

        /// <summary>
        /// Initializes a new AutoBridgeToProcessor.
        /// </summary>
        /// <param name="bridgeProcessPaletteTaskManager"></param>
        /// <param name="autoBridgeToStateTracker"></param>
        /// <param name="bridgeToItemStatusDeterminer"></param>
        public AutoBridgeToProcessor(IBridgeProcessPaletteTaskManager bridgeProcessPaletteTaskManager,
            IAutoBridgeToStateTracker autoBridgeToStateTracker, IBridgeToItemStatusDeterminer bridgeToItemStatusDeterminer)
        {
            _bridgeProcessPaletteTaskManager = bridgeProcessPaletteTaskManager;
            _autoBridgeToStateTracker = autoBridgeToStateTracker;
            _bridgeToItemStatusDeterminer = bridgeToItemStatusDeterminer;
        }

        /// <summary>
        /// Applies the auto bridge settings to all the palettes in the specified list of palette lists.
        /// </summary>
        /// <param name="paletteLists">The  palette lists.</param>
        public void ApplyAutoBridgeToSettings(params IList<Palette>[] paletteLists)
        {
            foreach (var paletteList in paletteLists)
            {
                foreach (var palette in paletteList)
                {
                    ApplyAutoBridgeToSettings(palette);
                }
            }
        }

        /// <summary>
        /// Applies the auto bridge settings to the specified palette.
        /// </summary>
        /// <param name="palette"></param>
        public void ApplyAutoBridgeToSettings(Palette palette)
        {
            // When auto bridging is required but switched off, the palette's bridge-to status is
            // marked disabled and it is not bridged.
            if (_autoBridgeToStateTracker.IsAutoBridgeToRequired && !_autoBridgeToStateTracker.IsAutoBridgeToEnabled)
            {
                _bridgeToItemStatusDeterminer.SetBridgeToItemStatus(palette, wasBridgeToItemLocated: false);
                return;
            }

            if (_autoBridgeToStateTracker.IsAutoBridgeToEnabled)
            {
                ApplyAutoBridgeToSettingsToPalette(palette);
            }
        }

        /// <summary>
        /// Only palettes with no bridge-to item that are eligible are changed, so palettes the user
        /// has already bridged are left alone.
        /// </summary>
        private void ApplyAutoBridgeToSettingsToPalette(Palette palette)
        {
            if (!palette.HasBridgeToItem && palette.IsEligibleForAutoBridgeTo)
            {
                INamedBridgeItem nonClonedAutoBridgeToItem = _autoBridgeToStateTracker.NonClonedAutoBridgeToItem;

                // A relations palette follows its source colour: it takes the conditions palette's
                // own target when that colour is actually bridged, or the system palette itself;
                // otherwise it uses the configured auto item.
                if (palette.PaletteType == PaletteTypes.RelationsPalette)
                {
                    // Get the conditions of the source color.
                    var paletteConditions = (Palette)palette.SourceColor.ColorConditions;
                    if (paletteConditions.HasBridgeToItem)
                    {
                        // The source color may have only been auto-bridging to the specified auto bridging
                        // item that the user has configured, but may also have been solidly bridging
                        // to its bridging item.  If it is solidly bridging, then the following conditions will
                        // check.  If it was auto-bridging to the specified auto bridging item, this
                        // will be false and the default behavior below will just rebridge the palette to the auto bridging
                        // item.
                        if (palette.SourceColor.HasBridgedColor)
                        {
                            nonClonedAutoBridgeToItem = paletteConditions.BridgeToItem;
                        }
                    }
                    else if (paletteConditions.PaletteType == PaletteTypes.System)
                    {
                        nonClonedAutoBridgeToItem = paletteConditions;
                    }
                }

                // The item passed here is not cloned, so it is the very instance held by the
                // tracker or the conditions palette.
                _bridgeProcessPaletteTaskManager.SetAndBeginBridging(palette, nonClonedAutoBridgeToItem);
            }
        }
    }
}
