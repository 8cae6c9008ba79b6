/*
 * Two rebridge request payloads: one carries only a model context, whose selections are read
 * through its base; the other carries a palette with the bridge and display gamut conditions to
 * rebridge it under.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Events;
using WelroLio.Core.Models;

namespace WelroLio.Core.Bridging
{
    [IsImmutable]
    public class RebridgeInContextRequestedEventPayload : ModelContextEventPayloadBase
    {
        public RebridgeInContextRequestedEventPayload(IModelContext modelContext) : base(modelContext)
        {
        }
    }

    [IsImmutable]
    public class RebridgePaletteRequestedEventPayload : PaletteEventPayloadBase
    {
        public RebridgePaletteRequestedEventPayload(IPalette palette, BridgeConditionsSet bridgeConditionsSet, DisplayGamutConditionsSet displayGamutConditions) : base(palette)
        {
            BridgeConditionsSet = bridgeConditionsSet;
            DisplayGamutConditions = displayGamutConditions;
        }

        /// <summary>
        /// Has a public setter, unlike DisplayGamutConditions, so it can be replaced after
        /// construction.
        /// </summary>
        public BridgeConditionsSet BridgeConditionsSet { get; set; }
        public DisplayGamutConditionsSet DisplayGamutConditions { get; private set; }
    }
}
