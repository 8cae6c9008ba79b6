/*
 * Declares removing a palette's fixed colour infos and making a bridge info for a closest colour.
 */
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Bridging
{
    public interface IBridgeColorInfoUtility
    {
        void RemoveAllFixedColorInfos(Palette palette);

        BridgeColorInfo CreateClosestColorBridgeInfo(Color closestColor);
    }
}
