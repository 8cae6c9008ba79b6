/*
 * Reports how old the profile of a display is, compared with a tolerance in days. It also builds
 * an age record from a profile name and a creation time.
 */
using System;

namespace WelroLio.Core.ColorUtility
{
    public interface IDisplayProfileAgeChecker
    {
        int NumberOfDaysTolerance { get; set; }

        ProfileAgeInfo GetProfileAgeInfo(int displayIndex, bool forceCheck = false);

        ProfileAgeInfo CreateProfileAgeInfo(string profileName, DateTime creationTime);
    }
}
