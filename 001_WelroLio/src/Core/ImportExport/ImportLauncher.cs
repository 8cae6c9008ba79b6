/*
 * Runs one import at a time. Each public entry point takes a lock, sets a busy flag, configures
 * the item importer and shows the importing dialog. It returns the importer's root container only
 * when the dialog result is true. The flag is cleared in a finally, or directly when the folder
 * dialog is cancelled.
 */
using System;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ItemObjects;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.Properties;

namespace WelroLio.Core.ImportExport
{
    [InjectedSingleton]
    public class ImportLauncher : IImportLauncher
    {
        readonly IItemImporter _itemImporter;
        readonly IDialogShower _dialogShower;
        readonly IAppDialogShower _appDialogShower;
        /// <summary>
        /// The lock blocks other threads, but Monitor is re-entrant, so this flag is what catches a
        /// second import started on the same thread while one is running.
        /// </summary>
        bool _isImporting;
        readonly object _lockObject = new object();

        /// <summary>
        /// Static, so the last folder chosen is remembered across instances. It starts at the
        /// user's Pictures folder.
        /// </summary>
        static string _initialImportImagesDir = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);

        public ImportLauncher(IItemImporter itemImporter, IDialogShower dialogShower, IAppDialogShower appDialogShower)
        {
            _itemImporter = itemImporter;
            _dialogShower = dialogShower;
            _appDialogShower = appDialogShower;
        }

        public ContainerItem ImportPaths(string[] paths)
        {
            lock (_lockObject)
            {
                SetImportStartedStatus();
                return ImportPathsAfterStatusCheck(paths);
            }
        }

        void SetImportStartedStatus()
        {
            if (_isImporting)
                throw new ApplicationException("Should not be able to import while another import is in progress.");
            _isImporting = true;
        }

        ContainerItem ImportPathsAfterStatusCheck(string[] paths)
        {
            try
            {
                _itemImporter.Configure(paths, PaletteTypes.User);
                var result = _appDialogShower.ShowImportingImagesDialog(_itemImporter);
                // The dialog result is a nullable bool, so both false and null give null here.
                return result == true ? _itemImporter.RootContainerItem : null;
            }
            finally
            {
                SetImportEndedStatus();
            }
        }

        void SetImportEndedStatus()
        {
            _isImporting = false;
        }

        public ContainerItem ImportFolder()
        {
            lock (_lockObject)
            {
                SetImportStartedStatus();
                var folderPath = _dialogShower.ShowFolderOpenDialog(Resources.ImportLauncher_Select_folder_to_import, _initialImportImagesDir);
                if (folderPath == null)
                {
                    // The cancel path never reaches the finally in ImportPathsAfterStatusCheck, so
                    // it has to clear the flag itself.
                    SetImportEndedStatus();
                    return null;
                }

                _initialImportImagesDir = folderPath;
                return ImportPathsAfterStatusCheck(new[] {folderPath});
            }
        }
    }
}
