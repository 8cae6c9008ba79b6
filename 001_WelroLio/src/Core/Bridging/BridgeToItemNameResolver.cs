/*
 * Matches a palette's stored bridge target to an entry in the bridge list and records whether it
 * was found. Every lookup goes through IBridgeUtility.FindBridgeItem over the list manager's
 * BridgeToItems, which fills the list if it is empty. A found item is either handed to the task
 * manager to start bridging or set directly on the palette. The status determiner then marks the
 * palette Missing or, for profiles, Changed. The retry methods re-attempt palettes left Missing.
 */
using System.Collections.Generic;
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Bridging
{
    [InjectedSingleton]
	public class BridgeToItemNameResolver : IBridgeToItemNameResolver
	{
		private readonly IBridgeToItemListManager _bridgeToItemListManager;
		private readonly IBridgeUtility _bridgeUtility;
	    private readonly IBridgeToItemStatusDeterminer _bridgeToItemStatusDeterminer;
		private readonly IBridgeProcessPaletteTaskManager _bridgeProcessPaletteTaskManager;

		public BridgeToItemNameResolver(
			IBridgeToItemListManager bridgeToItemListManager,
			IBridgeUtility bridgeUtility,
            IBridgeToItemStatusDeterminer bridgeToItemStatusDeterminer,
			IBridgeProcessPaletteTaskManager bridgeProcessPaletteTaskManager)
		{
			_bridgeToItemListManager = bridgeToItemListManager;
			_bridgeUtility = bridgeUtility;
		    _bridgeToItemStatusDeterminer = bridgeToItemStatusDeterminer;
			_bridgeProcessPaletteTaskManager = bridgeProcessPaletteTaskManager;
		}

		/// <summary>
		/// On a miss, a placeholder carrying the stored name, mode, location, file name and version
		/// is set on the palette, with true as the second argument. The status then becomes
		/// Missing.
		/// </summary>
		public void ResolveOrSetMissing(Palette palette, string bridgeToItemName, string bridgeToItemObjectId, ItemFileLocations fileLocation, string fileName, BridgeToModes bridgeToMode, string bridgeToItemFileVersion)
		{
			var bridgeToItem = _bridgeUtility.FindBridgeItem(_bridgeToItemListManager.BridgeToItems, bridgeToItemName, bridgeToItemObjectId, fileLocation, fileName, bridgeToMode);
			bool wasBridgeToItemLocated = (bridgeToItem != null);

			if (wasBridgeToItemLocated)
			{
				_bridgeProcessPaletteTaskManager.SetAndBeginBridging(palette, bridgeToItem);
			}
			else
			{
				bridgeToItem = new GenericNamedBridgeItem
					{
						Name = bridgeToItemName,
						BridgeToMode = bridgeToMode,
						FileLocation = fileLocation,
						FileName = fileName,
						FileVersion = bridgeToItemFileVersion,
					};
				// case: bridge file found but item no longer present
				palette.SetBridgeToItem(bridgeToItem, true);
			}
            _bridgeToItemStatusDeterminer.SetBridgeToItemStatus(palette, wasBridgeToItemLocated);
		}

		/// <summary>
		/// Uses the item already on the palette as the search key. In bridge palette mode, a miss
		/// falls back to loading that palette into the list. The status is set whether or not the
		/// item was found.
		/// </summary>
		public void ResolveAndSet(Palette palette)
		{
			var bridgeToItemName = palette.BridgeToItem.Name;
			var bridgeToMode = palette.BridgeToItem.BridgeToMode;

			var bridgeToItem = FindBridgeItem(palette, bridgeToItemName, bridgeToMode);
		    if (bridgeToItem == null && bridgeToMode == BridgeToModes.BridgePalette)
		    {
                bridgeToItem = _bridgeToItemListManager.AddBridgePaletteToList(bridgeToItemName);
		    }
			bool wasBridgeToItemLocated = (bridgeToItem != null);
			if (wasBridgeToItemLocated)
			{
				palette.SetBridgeToItem(bridgeToItem);
				// this is only used when reopening
				palette.IsBridgeInfoComplete = true;
			}
            _bridgeToItemStatusDeterminer.SetBridgeToItemStatus(palette, wasBridgeToItemLocated);
		}

		/// <summary>
		/// Object id, location and file name all come from the palette's current bridge item.
		/// </summary>
		private INamedBridgeItem FindBridgeItem(Palette palette, string bridgeToItemName, BridgeToModes bridgeToMode)
		{
			var objectId = palette.BridgeToItem.ObjectId;
			var fileLocation = palette.BridgeToItem.FileLocation;
			var fileName = palette.BridgeToItem.FileName;
			return _bridgeUtility.FindBridgeItem(_bridgeToItemListManager.BridgeToItems, bridgeToItemName, objectId, fileLocation, fileName, bridgeToMode);
		}
		
		/// <summary>
		/// Acts only on Missing palettes. A failed lookup leaves the palette untouched and still
		/// Missing.
		/// </summary>
		public void RetryBridgeToResolution(Palette palette)
		{
			if (palette.BridgeToItemStatus != ItemFileStatuses.Missing)
				return;

			var bridgeToItemName = palette.BridgeToItem.Name;
			var bridgeToMode = palette.BridgeToItem.BridgeToMode;
			var bridgeToItem = FindBridgeItem(palette, bridgeToItemName, bridgeToMode);
			
			var wasBridgeToItemLocated = (bridgeToItem != null);
			if (wasBridgeToItemLocated)
			{
				_bridgeProcessPaletteTaskManager.SetAndBeginBridging(palette, bridgeToItem);
				// (case: getting back to changed from not present)
                _bridgeToItemStatusDeterminer.SetBridgeToItemStatus(palette, wasBridgeToItemLocated);
			}
		}

		/// <summary>
		/// Accepts any number of lists and retries each palette that has a target and is in Missing
		/// status.
		/// </summary>
		public void CheckMissingBridgeItemState(params IList<Palette>[] paletteLists)
		{
			foreach (var paletteList in paletteLists)
			{
				foreach (var palette in paletteList)
				{
					if (palette.HasBridgeToItem && palette.BridgeToItemStatus == ItemFileStatuses.Missing)
					{
						// always reset, otherwise if bridge item logic is in play but not actually missing, this could
						// be an endless loop if RetryBridgeToResolution sees status != ItemFileStatuses.Missing
						palette.BridgeToItemStatus = ItemFileStatuses.Missing;
						RetryBridgeToResolution(palette);
					}
				}
			}
		}
	}
}
