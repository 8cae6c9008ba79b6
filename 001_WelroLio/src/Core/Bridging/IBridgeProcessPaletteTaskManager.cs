/*
 * Declares starting a palette's bridging to a bridge-to item, and queueing a bridging update for a
 * palette.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Bridging
{
    public interface IBridgeProcessPaletteTaskManager
    {
        void SetAndBeginBridging(Palette palette, INamedBridgeItem bridgeToItem);
        void QueueBridgingUpdateFor(Palette palette);
    }
}
