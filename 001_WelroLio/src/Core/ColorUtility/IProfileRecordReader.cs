using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Interop;

namespace WelroLio.Core.ColorUtility
{
    /// <summary>
    /// Builds profile records from ICC profiles.
    /// </summary>
    public interface IProfileRecordReader
    {
        /// <summary>
        /// Create new profile record using supplied path to a system-based ICC profile.
        /// </summary>
        IProfileRecord CreateProfileRecord(string profilePath);

        /// <summary>
        /// Create a pre-populated ProfileRecord (JAMPL) model from an RGB profile
        /// data blob.
        /// </summary>
        /// <param name="profileData">ICC profile data.</param>
        IProfileRecord CreateProfileRecord(byte[] profileData);

        /// <summary>
        /// Records for every profile installed on the system.
        /// </summary>
        IList<IProfileRecord> GetSystemProfiles();

        /// <summary>
        /// Get all system profiles that match the supplied color space.
        /// </summary>
        IList<IProfileRecord> GetSystemProfilesOfColorSpace(XRColorSpace colorSpace);

        /// <summary>
        /// Sorts the list in place.
        /// </summary>
        void SortProfileRecords(List<IProfileRecord> profileRecords);
    }
}
