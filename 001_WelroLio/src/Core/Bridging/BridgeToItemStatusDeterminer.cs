/*
 * Sets a palette's bridge status: Missing when the target was not located. For a located profile,
 * it sets Changed when the current file version, parsed as a date, is later than the original.
 */
using WelroLio.Core.Utility;
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Bridging
{
    [InjectedSingleton]
    public class BridgeToItemStatusDeterminer : IBridgeToItemStatusDeterminer
    {
        private readonly ICultureConverter _cultureConverter;

        public BridgeToItemStatusDeterminer(ICultureConverter cultureConverter)
        {
            _cultureConverter = cultureConverter;
        }
        
        public void SetBridgeToItemStatus(Palette palette, bool wasBridgeToItemLocated)
		{
			if (!wasBridgeToItemLocated)
			{
				palette.BridgeToItemStatus = ItemFileStatuses.Missing;
				return;
			}

			if (palette.BridgeToItem.BridgeToMode != BridgeToModes.Profile)
				return;

			var originalVersion = _cultureConverter.ToDateTime(palette.BridgeToItemOriginalFileVersion);
			var actualVersion = _cultureConverter.ToDateTime(palette.BridgeToItem.FileVersion);
			// Equal or older versions, and modes other than Profile, leave the status as it was,
			// so Changed is never cleared here.
			if (actualVersion > originalVersion)
			{
				palette.BridgeToItemStatus = ItemFileStatuses.Changed;
			}
		}
    }
}
