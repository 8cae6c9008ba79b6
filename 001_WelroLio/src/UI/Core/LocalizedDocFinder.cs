/*
 * Finds the first existing localized copy of a document. It fills a path format with each current
 * culture abbreviation in turn, with English tried last as a fallback.
 */
using System.Collections.Generic;
using System.Linq;

using WelroLio.Core;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.UI.Core {
	[InjectedSingleton]
	public class LocalizedDocFinder : ILocalizedDocFinder {
		#region Private consts
		private const string DefaultCultureAbbreviation = "en";
		#endregion

		#region Class vars
		private readonly IFileUtility _fileUtility;
		private readonly ICultureUtility _cultureUtility;
		#endregion

		#region Constructor
		public LocalizedDocFinder(IFileUtility fileUtility, ICultureUtility cultureUtility) {
			_fileUtility = fileUtility;
			_cultureUtility = cultureUtility;
		}
		#endregion

		#region Public methods
		public string GetLocalizedDocFileFullPath(string relativePathToFind) {
			IList<string> currentCultureAbbreviations = _cultureUtility.CurrentCultureAbbreviations;

			// Adding en only when missing keeps it from being tried twice and puts it after the
			// user's own cultures.
			if (!currentCultureAbbreviations.Contains(DefaultCultureAbbreviation))
				currentCultureAbbreviations.Add(DefaultCultureAbbreviation);

			string testPath;
			foreach (string testCultureAbbreviation in currentCultureAbbreviations) {
				// For example, with abbreviations fr and en and a format Docs\{0}\Help.pdf,
				// Docs\fr\Help.pdf is tried first, then Docs\en\Help.pdf; null comes back only if
				// neither file exists.
				testPath = GetLocalizedDocFileFullPath(relativePathToFind, testCultureAbbreviation);
				if (_fileUtility.FileExists(testPath))
					return testPath;
			}

			return null;
		}
		#endregion

		#region Private methods
		private string GetLocalizedDocFileFullPath(string relativePathToFind, string cultureAbbreviation) {
			string testRelativePath = string.Format(relativePathToFind, cultureAbbreviation);
			return _fileUtility.GetPathRelativeToApp(testRelativePath);
		}
		#endregion
	}
}
