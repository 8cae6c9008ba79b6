/*
 * Saves palettes and user state without blocking the caller. SavePalette works out the palette's
 * storage folder on the calling thread. It then queues a thread-pool job that stores the palette
 * and, if asked, also rewrites the folder structure. SaveFolderStructureOnly writes the user state
 * on whichever thread calls it.
 */
using System;
using log4net;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ImportExport {
   [InjectedSingleton]
   public class BackgroundSaveModel : IBackgroundSaveModel {
      private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
      private static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;
      private static readonly bool IsLogDebugEnabled = Log.IsDebugEnabled;

      private readonly IPaletteStorageModel _paletteStorageModel;
      private readonly IAppFileUtility _appFileUtility;
      private readonly IUserStateModel _userStateModel;
      private readonly IThreadPoolWrapper _threadPoolWrapper;

      public BackgroundSaveModel(IPaletteStorageModel paletteStorageModel, IAppFileUtility appFileUtility,
                                 IUserStateModel userStateModel, IThreadPoolWrapper threadPoolWrapper) {
         _paletteStorageModel = paletteStorageModel;
         _appFileUtility = appFileUtility;
         _userStateModel = userStateModel;
         _threadPoolWrapper = threadPoolWrapper;
      }

      public void SavePalette(Palette palette, bool saveFolderStructure) {
         // The root path is found before the job is queued, so an unsupported palette type throws
         // on the caller's thread and not inside the pool.
         string rootPath = GetRootPath(palette);

         _threadPoolWrapper.QueueUserWorkItem(_ => {
            try {
               _paletteStorageModel.StorePalette(palette, rootPath);
            }
            catch (Exception e) {
               if (IsLogErrorEnabled)
                  Log.ErrorFormat("Got an error saving palette [{0}] in the background:{1}{2}", palette, Environment.NewLine, e);
               // A failed palette save also skips the folder structure save.
               return;
            }
            if (IsLogDebugEnabled)
               Log.DebugFormat("Saved palette [{0}] in the background after it was modified.", palette);

            // When set, the folder structure is saved after the palette, on the same pool thread.
            if (saveFolderStructure)
               SaveFolderStructureOnly();
         });
      }

      public void SaveFolderStructureOnly() {
         // When called directly this runs on the calling thread; when reached from SavePalette, it
         // runs on the pool thread.
         _userStateModel.GenerateAndWrite();
         if (IsLogDebugEnabled)
            Log.Debug("Saved folder structure and other user state in the background.");
      }

      private string GetRootPath(Palette palette) {
         SpecialAppFolder specialAppFolder;
         switch (palette.PaletteType) {
            case PaletteTypes.GeneratedBridge:
               specialAppFolder = SpecialAppFolder.BridgePalettes;
               break;
            case PaletteTypes.Device:
               specialAppFolder = SpecialAppFolder.DevicePalettes;
               break;
            case PaletteTypes.User:
               specialAppFolder = SpecialAppFolder.UserPalettes;
               break;
            default:
               // Only generated bridge, device and user palettes have a storage folder; any other
               // type, such as system, throws.
               throw new ArgumentOutOfRangeException();
         }
         return _appFileUtility.GetSpecialAppFolder(specialAppFolder);
      }
   }
}
