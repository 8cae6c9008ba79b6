/*
 * Declares setting a palette's bridge-to item status from whether that item was located.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Bridging
{
    public interface IBridgeToItemStatusDeterminer
    {
        void SetBridgeToItemStatus(Palette palette, bool wasBridgeToItemLocated);
    }
}
