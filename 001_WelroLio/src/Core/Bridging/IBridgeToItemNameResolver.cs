using System.Collections.Generic;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Bridging
{
    /// <summary>
    /// Finds the bridge item a palette bridges to from the name and file stored with it.
    /// </summary>
    public interface IBridgeToItemNameResolver
    {
        void ResolveOrSetMissing(Palette palette, string bridgeToItemName, string bridgeToItemObjectId, ItemFileLocations fileLocation, string fileName, BridgeToModes bridgeToMode, string bridgeToItemFileVersion);
        void ResolveAndSet(Palette palette);
        void RetryBridgeToResolution(Palette palette);
        void CheckMissingBridgeItemState(params IList<Palette>[] paletteLists);
    }
}
