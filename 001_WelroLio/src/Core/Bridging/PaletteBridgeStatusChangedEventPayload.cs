/*
 * Event payload for a change in a palette's bridge status, carrying whether a save should be
 * requested once bridging completes; UserPaletteBridgeWatcher acts on it.
 */
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Events;

namespace WelroLio.Core.Bridging
{
    [IsImmutable]
    public class PaletteBridgeStatusChangedEventPayload : PaletteEventPayloadBase
    {
        public PaletteBridgeStatusChangedEventPayload(IPalette palette, bool shouldTriggerSaveWhenComplete) : base(palette)
        {
            ShouldTriggerSaveWhenComplete = shouldTriggerSaveWhenComplete;
        }

        public bool ShouldTriggerSaveWhenComplete { get; private set; }
    }
}
