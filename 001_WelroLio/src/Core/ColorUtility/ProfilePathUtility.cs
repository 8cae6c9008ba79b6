/*
 * Maps each resource profile kind to its bundled ICC file name under the Resources\Profiles
 * folder. It then resolves that relative path against the application's location through the file
 * utility.
 */
using System;

using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ColorUtility {
	[InjectedSingleton]
	public class ProfilePathUtility : IProfilePathUtility {
		private const string ResourceProfilePath = @"Resources\Profiles\";
		private const string CmykProfileFileName = "Default_CMYK.icc";
		private const string GrayscaleProfileFileName = "Default_Gray.icc";
		private const string LabProfileFileName = "Default_Lab.icc";
		private const string RgbProfileFileName = "Default_RGB.icc";

		private readonly IFileUtility _fileUtility;

		public ProfilePathUtility(IFileUtility fileUtility) {
			_fileUtility = fileUtility;
		}

		#region IProfilePathUtility methods
		public string GetResourceProfilePath(ResourceProfileTypes resourceProfileType) {
			// Any value outside the four handled kinds throws ArgumentOutOfRangeException instead
			// of returning a path.
			switch (resourceProfileType) {
				case ResourceProfileTypes.Cmyk:
					return GetResourceProfilePath(CmykProfileFileName);
				case ResourceProfileTypes.Grayscale:
					return GetResourceProfilePath(GrayscaleProfileFileName);
				case ResourceProfileTypes.Lab:
					return GetResourceProfilePath(LabProfileFileName);
				case ResourceProfileTypes.Rgb:
					return GetResourceProfilePath(RgbProfileFileName);
				default:
					throw new ArgumentOutOfRangeException("resourceProfileType");
			}
		}
		#endregion

		#region Private methods
		private string GetResourceProfilePath(string profileFileName) {
			// For Rgb this gives Resources\Profiles\Default_RGB.icc, which GetPathRelativeToApp
			// turns into the path the caller receives.
			string relativeResourcePath = ResourceProfilePath + profileFileName;
			string appRelativeResourcePath = _fileUtility.GetPathRelativeToApp(relativeResourcePath);

			return appRelativeResourcePath;
		}
		#endregion
	}
}
