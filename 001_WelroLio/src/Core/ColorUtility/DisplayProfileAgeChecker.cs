/*
 * Works out how many whole days old a display's colour profile is and whether that exceeds a
 * tolerance, caching one ProfileAgeInfo per display index. GetProfileAgeInfo reuses a cached entry
 * until the end of the day it was computed, unless the caller forces a check; a first request for
 * an index always reads the profile. The read goes through
 * IDisplayProfileReferenceModel.WorkWithDisplayProfile, whose callback fills the cached object in
 * place from the profile's description and creation time. CreateProfileAgeInfo applies the same
 * rules to caller-supplied values without touching the cache. NumberOfDaysTolerance is read when
 * an entry is filled, so changing it affects only entries computed afterwards.
 */
using System;
using System.Collections.Generic;
using WelroLio.Core.Config;
using WelroLio.Core.Interop;
using WelroLio.Core.Models;
using WelroLio.Core.Utility;


namespace WelroLio.Core.ColorUtility
{
    /// <summary>
    /// Mutable result object; the checker refreshes the cached instance in place, so a caller
    /// holding one from an earlier call sees later updates.
    /// </summary>
    public class ProfileAgeInfo
    {
        public string ProfileName { get; set; }
        public int AgeInDays { get; set; }
        public bool IsProfileOutOfDate { get; set; }
        /// <summary>
        /// Moment after which the cached entry is treated as stale; set to the last moment of the
        /// day it was computed.
        /// </summary>
        public DateTime InvalidateDateTime { get; set; }

        public override string ToString()
        {
            return string.Format("{0}: {1}",
                ProfileName,
                AgeInDays);
        }
    }

    [InjectedSingleton]
    public class DisplayProfileAgeChecker : IDisplayProfileAgeChecker
    {
        public const int DefaultNumberOfDaysTolerance = 30;

        private readonly IDisplayProfileReferenceModel _displayProfileReferenceModel;
        private readonly IDateTimeUtility _dateTimeUtility;

        /// <summary>
        /// Cache keyed by display index, created on first use through ProfileAges.
        /// </summary>
        private Dictionary<int, ProfileAgeInfo> _profileAges;

        public DisplayProfileAgeChecker(IDisplayProfileReferenceModel displayProfileReferenceModel, IDateTimeUtility dateTimeUtility)
        {
            _displayProfileReferenceModel = displayProfileReferenceModel;
            _dateTimeUtility = dateTimeUtility;
            NumberOfDaysTolerance = DefaultNumberOfDaysTolerance;
        }

        public int NumberOfDaysTolerance { get; set; }

        private Dictionary<int, ProfileAgeInfo> ProfileAges
        {
            get { return _profileAges ?? (_profileAges = new Dictionary<int, ProfileAgeInfo>()); }
        }

        public ProfileAgeInfo GetProfileAgeInfo(int displayIndex, bool forceCheck = false)
        {
            ProfileAgeInfo profileAgeInfo;
            // An unknown index gets an empty entry added to the cache first and the check is
            // forced, so it is filled before being returned.
            if (!ProfileAges.TryGetValue(displayIndex, out profileAgeInfo))
            {
                profileAgeInfo = new ProfileAgeInfo();
                ProfileAges.Add(displayIndex, profileAgeInfo);
                forceCheck = true;
            }

            // Even without forceCheck, an entry is refreshed once the clock passes its
            // InvalidateDateTime, i.e. on the first request of a later day.
            if (!forceCheck && (_dateTimeUtility.Now > profileAgeInfo.InvalidateDateTime))
            {
                forceCheck = true;
            }

            if (forceCheck)
            {
                _displayProfileReferenceModel.WorkWithDisplayProfile(displayIndex,
                                                                     delegate(IXRProfileInfo profileInfo)
                                                                         {
                                                                             SetProfileAgeInfoData(profileAgeInfo,
                                                                                                  profileInfo.
                                                                                                      Description,
                                                                                                  profileInfo.
                                                                                                      CreationTime);

                                                                         }
                    );
            }

            return profileAgeInfo;
        }

        public ProfileAgeInfo CreateProfileAgeInfo(string profileName, DateTime creationTime)
        {
            var profileAgeInfo = new ProfileAgeInfo();
            SetProfileAgeInfoData(profileAgeInfo, profileName, creationTime);
            return profileAgeInfo;
        }

        private void SetProfileAgeInfoData(ProfileAgeInfo profileAgeInfo, string profileName, DateTime creationTime)
        {
            profileAgeInfo.ProfileName = profileName;

            DateTime now = _dateTimeUtility.Now;
            // TimeSpan.Days keeps whole days only: a profile created 30 days and 23 hours ago has
            // AgeInDays 30, and a creation time in the future gives a negative age.
            profileAgeInfo.AgeInDays = (now - creationTime).Days;

            // Strictly greater: with the default tolerance of 30, an age of 30 days is current and
            // 31 is out of date.
            profileAgeInfo.IsProfileOutOfDate = profileAgeInfo.AgeInDays > NumberOfDaysTolerance;

            profileAgeInfo.InvalidateDateTime = _dateTimeUtility.LastDateTimeToday;
        }
    }
}
