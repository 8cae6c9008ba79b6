/*
 * Saves and restores user state through one data file in the per-user app data folder.
 * GenerateAndWrite has the generator build a UserState and the serializer write it to that file.
 * ReadAndProcess does the reverse and passes the result to the processor. Both methods work out
 * the file path each time they run.
 */
using WelroLio.Core.ImportExport;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Config {
   [InjectedSingleton]
   public class UserStateModel : IUserStateModel {
      private const string DataFilename = "data.bin";

      private readonly IAppFileUtility _appFileUtility;
      private readonly IUserStateGenerator _userStateGenerator;
      private readonly IUserStateSerializer _userStateSerializer;
      private readonly IFileUtility _fileUtility;
      private readonly IUserStateProcessor _userStateProcessor;

      public UserStateModel(IAppFileUtility appFileUtility, IUserStateGenerator userStateGenerator,
                            IUserStateSerializer userStateSerializer, IFileUtility fileUtility, IUserStateProcessor userStateProcessor) {
         _appFileUtility = appFileUtility;
         _userStateGenerator = userStateGenerator;
         _userStateSerializer = userStateSerializer;
         _fileUtility = fileUtility;
         _userStateProcessor = userStateProcessor;
      }

      public void GenerateAndWrite() {
         UserState state = _userStateGenerator.Generate();
         _userStateSerializer.Write(state, UserDataFilePath);
      }

      /// <summary>
      /// Returns false, and changes nothing, when no state file exists yet, for example on first
      /// run. Errors from reading or processing are not caught here.
      /// </summary>
      public bool ReadAndProcess() {
         if (_fileUtility.FileExists(UserDataFilePath)) {
            var state = _userStateSerializer.Read(UserDataFilePath);
            _userStateProcessor.SetDataFromUserState(state);
            return true;
         }
         return false;
      }

      private string UserDataFilePath {
         // The path is rebuilt on each access, so it follows whatever folder the app file utility
         // reports at that moment.
         get { return _appFileUtility.GetFileInSpecialAppFolder(SpecialAppFolder.AppDataRootUser, DataFilename); }
      }
   }
}
