/*
 * Turns a palette's embedded bridge-to binary data into a bridge-to item, preferring an equivalent
 * item already in the list. It then stores bridge conditions on the palette, using the primary
 * context's tolerance and the default D50 spec. If the palette has colors,
 * UpdateDefaultColorBridgeInfo moves each color's current bridge info under the key for those new
 * conditions.
 */
using System;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorUtility;
using WelroLio.Core.Config;
using WelroLio.Core.Models;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Bridging
{
	[InjectedSingleton]
    public class BridgeToItemResolver : IBridgeToItemResolver
	{
		private readonly IProfileRecordReader _profileRecordReader;
		private readonly IBridgeToItemListModel _bridgeToItemListModel;
		private readonly IDeltaEToleranceListModel _deltaEToleranceListModel;
		private readonly ILogger _logger;
		private readonly IFileUtility _fileUtility;
		private readonly IBridgeInfoKeyProvider _bridgeInfoKeyProvider;
		private readonly IFileLockManager _fileLockManager;
		private readonly IDeltaEToleranceSelectionModel _deltaEToleranceSelectionModel;

		public BridgeToItemResolver(IProfileRecordReader profileRecordReader, IBridgeToItemListModel bridgeToItemListModel, IDeltaEToleranceListModel deltaEToleranceListModel, ILogger logger, IFileUtility fileUtility, IBridgeInfoKeyProvider bridgeInfoKeyProvider, IFileLockManager fileLockManager, IModelContextListModel modelContextListModel)
		{
			_profileRecordReader = profileRecordReader;
			_bridgeToItemListModel = bridgeToItemListModel;
			_deltaEToleranceListModel = deltaEToleranceListModel;
			_logger = logger;
			_fileUtility = fileUtility;
			_bridgeInfoKeyProvider = bridgeInfoKeyProvider;
			_fileLockManager = fileLockManager;
			_deltaEToleranceSelectionModel = modelContextListModel.PrimaryContext.DeltaEToleranceSelectionModel;
		}

		public void ResolveBridgeToItem(IPalette palette)
		{
			// Palettes without embedded data are left untouched.
			if (!palette.HasBridgeToItemBinaryData) 
				return;

		    INamedBridgeItem bridgeToItem;
		    PaletteBinaryDataFormats binaryDataFormat = palette.BridgeToItemBinaryDataFormat;
		    // Only the Profile format is handled. Any other format, NotSet included, throws
		    // ArgumentOutOfRangeException.
		    if (binaryDataFormat == PaletteBinaryDataFormats.Profile)
			{
				bridgeToItem = _profileRecordReader.CreateProfileRecord(palette.BridgeToItemBinaryData);
			} 
			else
			{
				throw new ArgumentOutOfRangeException();
			}

			// On a null record, the binary data stays on the palette and no conditions are set, so
			// a later call tries again.
			if (bridgeToItem == null)
			{
				_logger.DebugFormat("Bridge to item for palette [{0}] is not found on the local system, most likely b/c its binary data is corrupt.", palette);		
				return;
			}

			var existingBridgeToItem = _bridgeToItemListModel.FindEquivalentItem(bridgeToItem);
			if (existingBridgeToItem == null)
			{
				// No known bridge to item, use the doppelganger and track it
				_logger.DebugFormat("Bridge to item [{0}] for {1} palette [{2}] is not found on the local system and will only be available for this palette.", bridgeToItem, palette.PaletteType, palette);
				// The new item is flagged as missing, which lets the bridge-to list model prune it
				// later, and its file is locked through the lock manager.
				bridgeToItem.IsMissingOnLocalSystem = true;
			    _fileLockManager.LockFile(bridgeToItem.FilePath);
            }
			else
			{
				// Found a corresponding bridge item, use the known one and delete the unknown one from disk
				_fileUtility.DeleteFile(bridgeToItem.FilePath);
				_logger.DebugFormat("Pointing to existing equivalent bridge to item [{0}] for palette [{1}]", existingBridgeToItem, palette);
				bridgeToItem = existingBridgeToItem;
			}

			// Clearing the data makes a repeat call return at the first check.
			palette.SetBridgeToItemBinaryData(null, PaletteBinaryDataFormats.NotSet);

			// The tolerance is read from the primary context at call time. Lighting is always the
			// default D50 spec here.
			var conditions = new BridgeConditionsSet(bridgeToItem, _deltaEToleranceSelectionModel.SelectedTolerance, ColorSpecListModel.DefaultD50ColorSpec);
			palette.BridgeConditions = conditions;

			if (palette.HasColors)
				UpdateDefaultColorBridgeInfo(palette);	
		}

		/// <summary>
		/// Only colors that have a current key are changed. Each one's info entry is moved to the
		/// key generated from the palette's conditions and pointed at the palette's bridge-to item.
		/// </summary>
		public void UpdateDefaultColorBridgeInfo(IPalette palette)
		{
			if (!palette.HasBridgeToItem)
				return;

			var bridgeToItem = palette.BridgeToItem;
			var bridgeInfoKey = _bridgeInfoKeyProvider.GenerateKey(palette.BridgeConditions);
			foreach (var color in palette.Colors)
			{
				if (color.HasBridgeInfoKey)
				{
					var key = color.BridgeInfoKey;
					var info = color.BridgeInfos[key];
					// Removing before adding lets the entry be re-added even when the old and new
					// keys are equal.
					color.BridgeInfos.Remove(key);
					info.BridgeToItem = bridgeToItem;
					color.BridgeInfos.Add(bridgeInfoKey, info);
					color.BridgeInfoKey = bridgeInfoKey;
				}
			}
		}
	}
}
