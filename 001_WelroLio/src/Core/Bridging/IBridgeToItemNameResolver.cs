using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;

namespace WelroLio.Core.Bridging
{
    public interface IBridgeToItemNameResolver
    {
        void ResolveOrSetMissing(Palette palette, string bridgeToItemName, string bridgeToItemObjectId, ItemFileLocations fileLocation, string fileName, BridgeToModes bridgeToMode, string bridgeToItemFileVersion);
        void ResolveAndSet(Palette palette);
        void CheckMissingBridgeItemState(params IList<Palette>[] paletteLists);
    }
}
