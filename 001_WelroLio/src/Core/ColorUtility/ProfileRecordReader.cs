/*
 * Reads ICC profiles into profile records and gathers the installed system profiles.
 * CreateProfileRecord opens a profile handle and rejects profiles that can't be read or that have
 * no description. It copies name, path, creation time, device class and color space into a record,
 * and adds extra channel names when there are more than four coordinates. The byte overload writes
 * the data to a temp file and reuses the path overload. GetSystemProfiles runs every .icc and .icm
 * file in the system folder through it, keeps each supported device class record once, and sorts
 * the result; the color space query filters that sorted list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using WelroLio.Core.Config;
using WelroLio.Core.Interop;
using WelroLio.Core.Utility;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.ColorUtility {
	[InjectedSingleton]
	public class ProfileRecordReader : IProfileRecordReader {
		#region Constants
		/// <summary>
		/// ICC device class signatures that GetSystemProfiles keeps: display, output and color
		/// space profiles.
		/// </summary>
		public const string DisplayDeviceClass = "mntr";
		public const string PrinterDeviceClass = "prtr";
		public const string ColorSpaceDeviceClass = "spac";
		#endregion

		#region Constructor
		public ProfileRecordReader(IFileUtility fileUtility, IProfileUtility profileUtility, ILogger logger, ILocalizedStringUtility localizedStringUtility) {
			_fileUtility = fileUtility;
			_profileUtility = profileUtility;
			_logger = logger;
			_localizedStringUtility = localizedStringUtility;
		}
		#endregion

		#region Class vars
		private readonly IFileUtility _fileUtility;
		private readonly IProfileUtility _profileUtility;
		private readonly ILogger _logger;
		private readonly ILocalizedStringUtility _localizedStringUtility;
		#endregion

		#region IProfileRecordReader methods
		public IProfileRecord CreateProfileRecord(string profilePath) {
			try {
				// A null handle is allowed here, because using skips Dispose for null; the check
				// below turns it into a null result.
				using (IXRProfileHandle profileHandle = _profileUtility.CreateProfileHandle(profilePath)) {
					string fileName = _fileUtility.GetDirOrFileName(profilePath);
					if (profileHandle == null) {
						_logger.DebugFormat("Profile [{0}] is invalid and will be ignored.", fileName);

						return null;
					}

					string profileDescription = profileHandle.Description;
					if (profileDescription == null) {
						_logger.DebugFormat("Profile [{0}] has an invalid description and will be ignored.", fileName);

						return null;
					}

					// The invariant culture keeps this text the same whatever the user's regional
					// settings are.
					string profileCreationTimeAsString = profileHandle.CreationTime.ToString(CultureInfo.InvariantCulture);
					ProfileRecord profileRecord = new ProfileRecord(profileDescription, profilePath, profileCreationTimeAsString,
						profileHandle.DeviceClass, profileHandle.ColorSpace, _localizedStringUtility.GetLocalizedColorSpaceName(profileHandle.ColorSpace),
						profileHandle.CreationTime);

					//If there are extra color names for the profile, retrieve them.
					if (profileRecord.CoordinateCount > 4) {
						// A failure here is logged and the record is still returned, only without
						// the extra color names.
						try {
							_logger.DebugFormat("Getting extra color names for [{0}]", fileName);

							string[] extraColorNames = profileHandle.GetExtraColorNames(profileRecord.CoordinateCount - 4);
							profileRecord.SetExtraColorNames(extraColorNames);
						}
						catch (Exception ex) {
							//I just made this a 'handle' thing so exceptions wouldn't throw up.  It is such an
							//exotic thing there is no expectation I am going to use it much.
							_logger.ErrorFormat("Error getting extra color names for profile [{0}]:{1}{2}", fileName, Environment.NewLine, ex);
						}
					}

					return profileRecord;
				}
			}
			catch (InteropObjectCreationException ex) {
				// Only InteropObjectCreationException becomes a null result; any other exception
				// reaches the caller.
				_logger.ErrorFormat("Unable to create profile from path [{0}]:{1}{2}", profilePath, Environment.NewLine, ex);
				return null;
			}
		}

		public IProfileRecord CreateProfileRecord(byte[] profileData) {
			//Write the profile data to a temp file and create a record from it.
			string tempFilePath = _fileUtility.GetTempFilePath();
			// The record built from this file keeps the temp file path as its path.
			_fileUtility.WriteBytesToFile(profileData, tempFilePath);

			IProfileRecord profileRecord = CreateProfileRecord(tempFilePath);

			return profileRecord;
		}

		public IList<IProfileRecord> GetSystemProfiles() {
			List<IProfileRecord> systemProfiles = new List<IProfileRecord>();

			//Read system profiles available in the system profile path.
			string systemProfilePath = _profileUtility.SystemProfilePath;
			// Only files in this folder ending in .icc or .icm are read.
			IList<string> profilePaths = _fileUtility.GetFullPathsOfFilesInDir(systemProfilePath, false, new[] { ".icc", ".icm" });
			foreach (string profilePath in profilePaths) {
				IProfileRecord profileRecord = CreateProfileRecord(profilePath);
				// Profiles the path overload rejected come back null and are skipped here without
				// a second log entry.
				if (profileRecord == null)
					continue;

				//Skip any profiles which aren't appropriate.  Log the skip...
				if (profileRecord.DeviceClass != DisplayDeviceClass && profileRecord.DeviceClass != PrinterDeviceClass &&
					profileRecord.DeviceClass != ColorSpaceDeviceClass) {
					_logger.DebugFormat("Profile [{0}] will be ignored because it has an unsupported device class [{1}] ({2}).", profileRecord.Name,
						profileRecord.DeviceClass, profilePath);
					continue;
				}

				//Protect against having more than one of the same kind of profile (for instance, "Generic CMYK Profile" that can end up under NoritsuQSS AND System32 paths).
				IProfileRecord existingProfileRecord = systemProfiles.Where(eachRecord => eachRecord.Equals(profileRecord)).FirstOrDefault();
				// Equivalence uses the records' Equals. The first file read wins, and later
				// equivalent files are only logged.
				if (existingProfileRecord != null) {
					_logger.DebugFormat("Skipping adding profile from [{0}] because equivalent record [{1}] has already been read.", profilePath,
						existingProfileRecord.Name);

					continue;
				}

				systemProfiles.Add(profileRecord);
			}
			_logger.InfoFormat("Found {0} printer class profile records in system path [{1}].", systemProfiles.Count, systemProfilePath);

			// Sorting happens in place after filtering, so callers get color space name order and
			// then name order.
			SortProfileRecords(systemProfiles);

			return systemProfiles;
		}

		public IList<IProfileRecord> GetSystemProfilesOfColorSpace(XRColorSpace colorSpace) {
			// Each call reads the profile folder again; nothing is cached between calls.
			IList<IProfileRecord> systemPrinterProfiles = GetSystemProfiles();
			// Where keeps the sorted order of the full list.
			List<IProfileRecord> colorSpaceProfiles = systemPrinterProfiles.Where(systemPrinterProfile => systemPrinterProfile.ColorSpace == colorSpace).ToList();

			_logger.InfoFormat("Found {0} profile records with color space {1} (out of {2} total).", colorSpaceProfiles.Count, colorSpace, systemPrinterProfiles.Count);

			return colorSpaceProfiles;
		}

		public void SortProfileRecords(List<IProfileRecord> profileRecords) {
			profileRecords.Sort(SortByColorSpaceAndName);
		}
		#endregion

		#region Private methods
		private static int SortByColorSpaceAndName(IProfileRecord profileRecord1, IProfileRecord profileRecord2) {
			// string.Compare here is culture-sensitive and puts null before any string. For
			// example, two CMYK records tie on color space name and fall back to profile name
			// order.
			int compareVal = string.Compare(profileRecord1.ColorSpaceName, profileRecord2.ColorSpaceName);

			if (compareVal == 0)
				compareVal = string.Compare(profileRecord1.Name, profileRecord2.Name);

			return compareVal;
		}
		#endregion
	}
}
