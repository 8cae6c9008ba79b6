/*
 * Tracks registered palettes by ObjectId and reacts to their property changes to keep saved and
 * synced copies current. Registering stores a snapshot of the name and sync flag, subscribes to
 * PropertyChanged and runs a non-forced sync; unregistering detaches, drops the snapshot and
 * unsyncs. In the handler, ModifiedDate saves any palette and force-resyncs synced ones, and a
 * change of IsSynchronized syncs or unsyncs. A rename deletes files under the old name and resyncs
 * any other synced palette still using that name.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ImportExport;

namespace WelroLio.Core.Synchronization
{
    [InjectedSingleton]
    public class PaletteWatcher : IPaletteWatcher
    {
        private readonly IPaletteSyncher _paletteSyncher;
        private readonly IBackgroundSaveModel _backgroundSaveModel;
        /// <summary>
        /// Keyed by Palette.ObjectId. Each entry holds the name and sync flag as last seen, plus
        /// the palette, so the handler can compare new values with old ones.
        /// </summary>
        private readonly Dictionary<string, OldPaletteInformation> _oldPaletteInformationDict;

        public PaletteWatcher(IPaletteSyncher paletteSyncher, IBackgroundSaveModel backgroundSaveModel)
        {
            _paletteSyncher = paletteSyncher;
            _backgroundSaveModel = backgroundSaveModel;
            _oldPaletteInformationDict = new Dictionary<string, OldPaletteInformation>();
        }

        public void RegisterPalette(Palette palette)
        {
            // Registering twice does nothing, so a palette never gets a second handler
            // subscription or a second sync.
            if (_oldPaletteInformationDict.ContainsKey(palette.ObjectId))
            {
                return;
            }

            _oldPaletteInformationDict.Add(palette.ObjectId, new OldPaletteInformation(palette.Name, palette.IsSynchronized, palette));
            palette.PropertyChanged += OnPalettePropertyChanged;
            if (palette.IsSynchronized)
            {
                // forceSync false writes only files missing at each location, so existing exports
                // are not rewritten at registration.
                _paletteSyncher.Sync(palette, false);
            }
        }

        public void UnregisterPalette(Palette palette)
        {
            // Unregistering a palette that was never registered does nothing.
            if (!_oldPaletteInformationDict.ContainsKey(palette.ObjectId))
            {
                return;
            }

            palette.PropertyChanged -= OnPalettePropertyChanged;
            _oldPaletteInformationDict.Remove(palette.ObjectId);
            if (palette.IsSynchronized)
            {
                _paletteSyncher.Unsync(palette.Name);
            }
        }

        private void OnPalettePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var palette = (Palette)sender;
            if (e.PropertyName == "ModifiedDate")
            {
                // The save runs before the sync filter below, so unsynced palettes are still saved
                // on each ModifiedDate change.
                _backgroundSaveModel.SavePalette(palette, true);
            }

            // Unsynced palettes stop here, except for a change of IsSynchronized itself, which
            // must get through to start syncing.
            if (!palette.IsSynchronized && e.PropertyName != "IsSynchronized")
            {
                return;
            }

            // The entry always exists here, because the handler is attached only after the key is
            // added and detached before the key is removed.
            var oldPalettePropertyValues = _oldPaletteInformationDict[palette.ObjectId];

            if (e.PropertyName == "IsSynchronized")
            {
                // Comparing with the snapshot keeps a repeated notification with the same value
                // from syncing or unsyncing again.
                if (palette.IsSynchronized != oldPalettePropertyValues.IsSynchronized)
                {
                    if (palette.IsSynchronized)
                    {
                        // Turning sync on forces an export to every location; turning it off
                        // deletes the files named after the current name.
                        _paletteSyncher.Sync(palette);
                    }
                    else
                    {
                        _paletteSyncher.Unsync(palette.Name);
                    }
                    oldPalettePropertyValues.IsSynchronized = palette.IsSynchronized;
                }
            }
            else if (e.PropertyName == "Name")
            {
                var oldName = oldPalettePropertyValues.Name;
                if (oldName != palette.Name)
                {
                    // Suppose synced palettes A and B are both named "Blues". Renaming A to "Reds"
                    // deletes the Blues files, and the loop below then finds B still named "Blues"
                    // and re-exports it, so B keeps its files.
                    _paletteSyncher.Unsync(oldName);
                    // Update the snapshot so a later rename removes files under this name, not the
                    // earlier one.
                    oldPalettePropertyValues.Name = palette.Name;
                    
                    // If a synchronized name was changed to a duplicate synchronized name
                    // sync the other palette.
                    foreach (var oldPaletteInformation in _oldPaletteInformationDict.Values)
                    {
                        var paletteWithSameOldName = oldPaletteInformation.Palette;
                        if (paletteWithSameOldName.ObjectId != palette.ObjectId &&
                            paletteWithSameOldName.Name == oldName &&
                            paletteWithSameOldName.IsSynchronized)
                        {
                            _paletteSyncher.Sync(paletteWithSameOldName);
                        }
                    }
                }
            }
            else if (e.PropertyName == "ModifiedDate")
            {
                // Synced palettes are re-exported with force on each modification; unsynced ones
                // returned earlier.
                _paletteSyncher.Sync(palette);
            }
        }

        /// <summary>
        /// Mutable snapshot: the handler updates Name and IsSynchronized, while the palette
        /// reference stays fixed.
        /// </summary>
        private class OldPaletteInformation
        {
            public OldPaletteInformation(string name, bool isSynchronized, Palette palette)
            {
                Name = name;
                IsSynchronized = isSynchronized;
                Palette = palette;
            }

            public string Name { get; set; }
            public bool IsSynchronized { get; set; }
            public Palette Palette { get; private set; }
        }
    }
}
