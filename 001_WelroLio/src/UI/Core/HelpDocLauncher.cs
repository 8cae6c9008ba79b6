/*
 * Opens a help document for the current culture. The relative path format goes to the localized
 * doc finder, and the file it reports is started through the process utility. If no file is found
 * the caller gets false. By default the failure is also logged and an installation error dialog is
 * shown.
 */
using System;

using WelroLio.Core.Config;
using WelroLio.Core.Utility;
using WelroLio.Properties;

using System.Windows;

namespace WelroLio.UI.Core {
	[InjectedSingleton]
	public class HelpDocLauncher : IHelpDocLauncher {
		#region Class vars
		private readonly ILocalizedDocFinder _localizedDocFinder;
		private readonly WelroLio.Core.Utility.IProcessUtility _processUtility;
		private readonly WelroLio.Core.Config.IAppLevelModel _appLevelModel;
		private readonly WelroLio.Core.Utility.ILogger _logger;

		private readonly IDialogShower _dialogShower;
		#endregion

		#region Constructor
		public HelpDocLauncher(ILocalizedDocFinder localizedDocFinder, WelroLio.Core.Utility.IProcessUtility processUtility, WelroLio.Core.Config.IAppLevelModel appLevelModel, WelroLio.Core.Utility.ILogger logger, IDialogShower dialogShower) {
			_localizedDocFinder = localizedDocFinder;
			_processUtility = processUtility;
			_appLevelModel = appLevelModel;
			_logger = logger;
			_dialogShower = dialogShower;
		}
		#endregion

		#region Public methods
		public bool LaunchDocument(bool showLaunchError = true) {
			// The no-argument form uses the help document path format from the app-level model.
			return LaunchDocument(_appLevelModel.HelpDocumentRelativePathFormat, showLaunchError);
		}

		public bool LaunchDocument(string documentRelativePath, bool showLaunchError = true) {
			if (documentRelativePath == null)
				throw new ArgumentException("No document format specified to launch.", "documentRelativePath");

			// The path is a format string; the finder fills its placeholder with culture
			// abbreviations and returns null if no variant exists.
			string fullPath = _localizedDocFinder.GetLocalizedDocFileFullPath(documentRelativePath);
			if (fullPath == null) {
				if (showLaunchError) {
					_logger.ErrorFormat("Unable to launch help documentation from [{0}] (installation may be corrupted).", documentRelativePath);
					_dialogShower.ShowMessageDialog(Resources.HelpDocLauncher_InstallationErrorTitle, Resources.HelpDocLauncher_InstallationErrorMessage, MessageBoxImage.Error);
				}

				return false;
			}

			// True is returned once the launch call returns without throwing.
			_processUtility.LaunchProcess(fullPath);

			return true;
		}
		#endregion
	}
}
