/*
 * On disposal, releases every file lock held through the lock manager. It then deletes the file of
 * each palette's bridge-to item that is marked missing on the local system.
 */
using System.Linq;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Models;
using WelroLio.Core.Utility;


namespace WelroLio.Core.Bridging
{
    [InjectedSingleton(AutoInstantiate = true)]
    public class MissingBridgeToItemCleaner : DisposableBase, IMissingBridgeToItemCleaner
    {
        private readonly IFileUtility _fileUtility;
        private readonly IPaletteListModel _paletteListModel;
        private readonly IFileLockManager _fileLockManager;

        public MissingBridgeToItemCleaner(IFileUtility fileUtility, IPaletteListModel paletteListModel, 
            IFileLockManager fileLockManager)
        {
            _fileUtility = fileUtility;
            _paletteListModel = paletteListModel;
            _fileLockManager = fileLockManager;
        }

        protected override void OnDispose()
        {
            // Done first, so no lock taken through the manager is still held when the files below
            // are deleted.
            _fileLockManager.UnlockAllFiles();

            foreach (var palette in _paletteListModel.Palettes.Where(x => x.HasBridgeToItem))
            {
                var bridgeToItem = palette.BridgeToItem;
                if (!bridgeToItem.IsMissingOnLocalSystem)
                    continue;

                // Only items flagged as missing are deleted; items present locally are left alone.
                _fileUtility.DeleteFile(bridgeToItem.FilePath, false);
            }
        }
    }
}
