/*
 * Opens a help document for the user's culture. It tries each current culture abbreviation in
 * order, with "en" added as a fallback, and launches the first candidate file that exists.
 */
using System;
using System.Collections.Generic;
using WelroLio.Core.Config;

namespace WelroLio.Core.Utility
{
    [InjectedSingleton]
    public class HelpDocLauncher : IHelpDocLauncher
    {
        private const string DefaultCultureAbbreviation = "en";

        private readonly IFileUtility _fileUtility;
        private readonly IProcessUtility _processUtility;
        private readonly ICultureUtility _cultureUtility;
        private readonly IAppLevelModel _appLevelModel;

        public HelpDocLauncher(IFileUtility fileUtility, IProcessUtility processUtility, ICultureUtility cultureUtility, IAppLevelModel appLevelModel)
        {
            _fileUtility = fileUtility;
            _processUtility = processUtility;
            _cultureUtility = cultureUtility;
            _appLevelModel = appLevelModel;
        }

        public bool LaunchDocument()
        {
            // When "en" is missing it is appended at the end, so English is tried after every
            // other culture; for example, ["de-AT", "de"] is tried as de-AT, de, en.
            IList<string> validCultures = _cultureUtility.CurrentCultureAbbreviations;
            if (!validCultures.Contains(DefaultCultureAbbreviation))
            {
                validCultures.Add(DefaultCultureAbbreviation);
            }

            foreach (string validCulture in validCultures)
            {
                string helpDocFullPath = GetHelpDocumentFullPath(validCulture);
                if (_fileUtility.FileExists(helpDocFullPath))
                {
                    _processUtility.LaunchProcess(helpDocFullPath);
                    // Stops at the first file that exists; false is returned only when no
                    // candidate exists at all.
                    return true;
                }
            }
            return false;
        }

        private string GetHelpDocumentFullPath(string cultureAbbreviation)
        {
            // The culture fills the {0} placeholder of the configured format, and the result is
            // resolved against the application directory.
            string relativePath = string.Format(_appLevelModel.HelpDocumentRelativePathFormat, cultureAbbreviation);
            return _fileUtility.GetPathRelativeToApp(relativePath);
        }
    }
}
