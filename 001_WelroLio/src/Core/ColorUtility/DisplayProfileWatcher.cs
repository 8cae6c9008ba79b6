/*
 * Raises DisplayProfileAtIndexChanged for each display whose colour profile file is changed or
 * deleted on disk. StartWatchingDisplayProfiles, allowed once per instance, asks
 * IDisplayProfileReferenceModel for each display's profile and records the profile's file name
 * against that display's index. One FileSystemWatcher is created, on the parent directory of the
 * first profile tracked. Its Changed and Deleted events look up the event's file name in that map
 * and dispatch one notification per mapped index through IDelegateHelper. Several displays can
 * share one profile file, so one file event can notify several indices.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelroLio.Core.Config;
using WelroLio.Core.Interop;
using WelroLio.Core.Models;
using WelroLio.Core.Utility;


namespace WelroLio.Core.ColorUtility
{
    [InjectedSingleton]
    public class DisplayProfileWatcher : IDisplayProfileWatcher
    {
        #region Events
        public event Action<int> DisplayProfileAtIndexChanged;
        #endregion

        #region Private Fields
        private readonly IDisplayListModel _displayListModel;
        private readonly IDisplayProfileReferenceModel _displayProfileReferenceModel;
        private readonly IDelegateHelper _delegateHelper;
        private readonly IFileUtility _fileUtility;
        private readonly ILogger _logger;
        #endregion

        #region Private Fields - Other
        private bool _isWatching;
        private bool _wasFileSystemWatcherCreated;
        /// <summary>
        /// Maps a profile file name, not its full path, to the display indices using that file;
        /// created lazily through WatchedProfileFileNames.
        /// </summary>
        private Dictionary<string, IList<int>> _watchedProfileFileNames;
        #endregion

        #region Constructors
        public DisplayProfileWatcher(IDisplayListModel displayListModel, IDisplayProfileReferenceModel displayProfileReferenceModel, IDelegateHelper delegateHelper, IFileUtility fileUtility, ILogger logger)
        {
            _displayListModel = displayListModel;
            _displayProfileReferenceModel = displayProfileReferenceModel;
            _delegateHelper = delegateHelper;
            _fileUtility = fileUtility;
            _logger = logger;
        }
        #endregion

        #region IDisplayProfileWatcher Interface Implementation

        public void StartWatchingDisplayProfiles()
        {
            if (_isWatching)
            {
                // A second call throws ApplicationException instead of tracking the profiles
                // again.
                throw new ApplicationException("This instance is already watching for profile changes.");
            }
            _isWatching = true;

            for (int displayIndex = 0; displayIndex < _displayListModel.DisplayCount; displayIndex++)
            {
                // The copy gives each callback its own index; the for variable is shared by all
                // iterations and would hold a later value if the callback ran after the loop moved
                // on.
                var displayIndexCopy = displayIndex;
                _displayProfileReferenceModel.WorkWithDisplayProfile(displayIndex,
                                                                     delegate(IXRProfileInfo profileInfo)
                                                                         {
                                                                             TrackProfileFile(displayIndexCopy,
                                                                                              profileInfo.SourcePath);
                                                                         }
                    );
            }
        }

        #endregion

        #region Implementation Details
        private void TrackProfileFile(int displayIndex, string profilePath)
        {
            // Only the first tracked profile creates the watcher; profiles in other directories
            // are still added to the map by name, but no watcher is created for their directories.
            if (!_wasFileSystemWatcherCreated)
            {
                _wasFileSystemWatcherCreated = true;

                var parentFullPath = _fileUtility.GetParentFullPath(profilePath);
                var fileSystemWatcher = new FileSystemWatcher(parentFullPath);
                fileSystemWatcher.Changed += OnFileSystemWatcherChanged;
                fileSystemWatcher.Deleted += OnFileSystemWatcherDeleted;
                // The watcher raises no events until this is set to true.
                fileSystemWatcher.EnableRaisingEvents = true;
            }

            var fileName = _fileUtility.GetDirOrFileName(profilePath);
            IList<int> displayIndices;
            if (!WatchedProfileFileNames.TryGetValue(fileName, out displayIndices))
            {
                displayIndices = new List<int>();
                WatchedProfileFileNames.Add(fileName, displayIndices);
            }

            // Registering the same index for the same file twice is ignored, so a file event
            // notifies each display at most once.
            if (!displayIndices.Contains(displayIndex))
            {
                _logger.DebugFormat("Will watch for changes to display #{0}'s profile [{1}].", displayIndex, profilePath);
                displayIndices.Add(displayIndex);
            }
        }

        #region Event Listeners
        private void OnFileSystemWatcherDeleted(object sender, FileSystemEventArgs e)
        {
            _logger.DebugFormat("Display profile [{0}] was deleted.", e.FullPath);
            if (NotifyIfFileIsWatched(e))
            {
                // After a deletion the name is removed from the map, so later events for a file of
                // that name raise nothing.
                WatchedProfileFileNames.Remove(e.Name);
            }
        }

        private void OnFileSystemWatcherChanged(object sender, FileSystemEventArgs e)
        {
            _logger.DebugFormat("Display profile [{0}] was changed.", e.FullPath);
            NotifyIfFileIsWatched(e);
        }

        private bool NotifyIfFileIsWatched(FileSystemEventArgs e)
        {
            IList<int> displayIndices;
            // Lookup uses e.Name, the name relative to the watched directory, which matches the
            // names stored by TrackProfileFile for files directly inside it.
            if (WatchedProfileFileNames.TryGetValue(e.Name, out displayIndices))
            {
                foreach (var displayIndex in displayIndices)
                {
                    _delegateHelper.BeginInvoke(DisplayProfileAtIndexChanged, displayIndex);
                }
                return true;
            }
            return false;
        }
        #endregion
        #endregion

        #region Private Properties
        private Dictionary<string, IList<int>> WatchedProfileFileNames
        {
            get { return _watchedProfileFileNames ?? (_watchedProfileFileNames = new Dictionary<string, IList<int>>()); }
        }
        #endregion
    }
}
