/*
 * Keeps synchronized palettes in step with the configured sync locations. The watcher holds its
 * own snapshot of the options model's location list. Whenever the model reports a SyncLocations
 * change, it compares the live list with that snapshot, syncs every palette marked IsSynchronized
 * to the added locations and unsyncs it from the removed ones, then replaces the snapshot.
 * Disposing detaches the event handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Synchronization;

namespace WelroLio.Core.Config
{
    [InjectedSingleton]
    public class OptionsWatcher : IOptionsWatcher, IDisposable
    {
        private readonly IOptionsModel _optionsModel;
        private readonly PaletteList _paletteList;
        private readonly IPaletteSyncher _paletteSyncher;
        /// <summary>
        /// Snapshot of the locations as of the last handled change; the comparison only works if
        /// this is a separate list from the model's.
        /// </summary>
        private IList<SyncLocation> _currentSyncLocations;
        private bool _disposed;

        public OptionsWatcher(IOptionsModel optionsModel, PaletteList paletteList, IPaletteSyncher paletteSyncher)
        {
            _optionsModel = optionsModel;
            _paletteList = paletteList;
            _paletteSyncher = paletteSyncher;
            // A copy: the options model changes its collection in place.
            _currentSyncLocations = new List<SyncLocation>(_optionsModel.SyncLocations);

            _optionsModel.PropertyChanged += OnOptionsModel_PropertyChanged;
        }

        ~OptionsWatcher()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            // Guarded by _disposed, so repeated calls unsubscribe only once.
            if (!_disposed)
            {
                // unsubscribe from the module's PropertyChanged event
                _optionsModel.PropertyChanged -= OnOptionsModel_PropertyChanged;
                _disposed = true;

                if (disposing)
                {
                    // Prevent the finalizer from running, since all has been cleaned already
                    GC.SuppressFinalize(this);
                }
            }
        }

        private void OnOptionsModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the SyncLocations notification matters, and the model must raise it after
            // changing the collection, or the comparison never runs.
            if (e.PropertyName != "SyncLocations")
            {
                return;
            }

            var newSyncLocations = _optionsModel.SyncLocations;

            // Deferred query: the palette list is only enumerated inside the loop, and only when
            // something was added or removed.
            var locationsSynchedPalettes = GetPalettesSetToSync();
            IList<SyncLocation> addedSyncLocations = GetAddedLocations(newSyncLocations);
            var synchronizeWithAddedLocations = addedSyncLocations.Count > 0;

            IList<SyncLocation> removedSyncLocations = GetRemovedLocations(newSyncLocations);
            var unsynchronizeWithRemovedLocations = removedSyncLocations.Count > 0;

            // Example: a snapshot of {A, B} and a live list of {B, C} give added {C} and removed
            // {A}, so each synchronized palette is synced to C and unsynced from A.
            if (synchronizeWithAddedLocations || unsynchronizeWithRemovedLocations)
            {
                // Loop through all Palettes with an IsSynchronized bool that is TRUE
                foreach (Palette palette in locationsSynchedPalettes)
                {
                    // Add/Resync the palette to any newly added locations
                    // and remove/unsync the palette from any removed locations
    
                    if (synchronizeWithAddedLocations)
                    {
                        _paletteSyncher.SyncToLocations(palette, false, addedSyncLocations);
                    }

                    if (unsynchronizeWithRemovedLocations)
                    {
                        _paletteSyncher.UnsyncFromLocations(palette.Name, removedSyncLocations);
                    }
                }
            }

            // Refreshed even when nothing differed, copied again because the model's list keeps
            // changing in place.
            _currentSyncLocations = new List<SyncLocation>(newSyncLocations);
        }

        private IEnumerable<Palette> GetPalettesSetToSync()
        {
            var locationsSynchedPalettes = _paletteList.Where(palette => palette.IsSynchronized);
            return locationsSynchedPalettes;
        }

        private IList<SyncLocation> GetAddedLocations(IEnumerable<SyncLocation> newSyncLocations)
        {
            var locations = new List<SyncLocation>();

            foreach (SyncLocation newSyncLocation in newSyncLocations)
            {
                // Contains uses SyncLocation's own equality, so a location counts as new only if
                // no equal entry is in the snapshot.
                if (!_currentSyncLocations.Contains(newSyncLocation))
                {
                    locations.Add(newSyncLocation);
                }
            }
            return locations;
        }

        private IList<SyncLocation> GetRemovedLocations(ICollection<SyncLocation> newSyncLocations)
        {
            var locations = new List<SyncLocation>();

            foreach (SyncLocation currentLocation in _currentSyncLocations)
            {
                if (!newSyncLocations.Contains(currentLocation))
                {
                    locations.Add(currentLocation);
                }
            }
            return locations;
        }
    }
}
