/*
 * A change-notifying model that pairs a CheckForUpdate call with read-only results: an
 * availability flag, current and latest Version, a download URL and an error flag.
 */
using System;
using System.ComponentModel;

namespace WelroLio.Core.Update
{
    public interface IUpdateCheckXmlViewModel : INotifyPropertyChanged
    {
        void CheckForUpdate();

        bool IsUpdateAvailable { get; }
        Version CurrentVersion { get; }
        Version LatestVersion { get; }
        string UpdateDownloadUrl { get; }
        bool WasErrorFound { get; }
    }
}
