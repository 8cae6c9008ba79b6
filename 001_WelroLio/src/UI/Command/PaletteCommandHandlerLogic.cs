using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using WelroLio.Core;
using WelroLio.Core.Bridging;
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.StateTrackers;
using WelroLio.Core.UI;
using WelroLio.UI.Core;


namespace WelroLio.UI.Command {
    /// <summary>
    /// Registered as a single shared instance, so every caller works on the same palette state
    /// tracker and plugin-loaded limit.
    /// </summary>
    [InjectedSingleton]
    public class PaletteCommandHandlerLogic : IPaletteCommandHandlerLogic {
        private readonly IPaletteStateTracker _paletteStateTracker;
        private readonly IPaletteFactory _paletteFactory;
        private readonly IBridgePaletteGenerator _bridgePaletteGenerator;
        private readonly IAutoBridgeToProcessor _autoBridgeToProcessor;
        private readonly IClipboardUtility _clipboardUtility;
        private readonly IBrowsePaletteLauncher _browsePaletteLauncher;
        private readonly IBridgeProcessPaletteTaskManager _bridgeProcessPaletteTaskManager;
        private readonly IAudioTagFileUtility _audioTagFileUtility;
        private readonly IBridgeColorInfoUtility _bridgeColorInfoUtility;
        private readonly IMaxPaletteColorsLimitConfig _maxPaletteColorsLimitConfig;

        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly bool IsLogErrorEnabled = Log.IsErrorEnabled;
        private static readonly bool IsLogDebugEnabled = Log.IsDebugEnabled;

        public PaletteCommandHandlerLogic(IPaletteStateTracker paletteStateTracker, IPaletteFactory paletteFactory,
            IBridgePaletteGenerator bridgePaletteGenerator, IAutoBridgeToProcessor autoBridgeToProcessor,
            IClipboardUtility clipboardUtility, IBrowsePaletteLauncher browsePaletteLauncher,
            IBridgeProcessPaletteTaskManager bridgeProcessPaletteTaskManager,
            IAudioTagFileUtility audioTagFileUtility,
            IBridgeColorInfoUtility bridgeColorInfoUtility,
            IPluginLoader pluginLoader) {
            _paletteStateTracker = paletteStateTracker;
            _paletteFactory = paletteFactory;
            _bridgePaletteGenerator = bridgePaletteGenerator;
            _autoBridgeToProcessor = autoBridgeToProcessor;
            _clipboardUtility = clipboardUtility;
            _browsePaletteLauncher = browsePaletteLauncher;
            _bridgeProcessPaletteTaskManager = bridgeProcessPaletteTaskManager;
            _audioTagFileUtility = audioTagFileUtility;
            _bridgeColorInfoUtility = bridgeColorInfoUtility;
            // The limit comes from a plugin and may be null; AddColorsToPalette then adds colours
            // without any cap.
            _maxPaletteColorsLimitConfig = pluginLoader.LoadSinglePluginInstance<IMaxPaletteColorsLimitConfig>(true);
        }


        /// <summary>
        /// Only generated bridge, device and user palettes have a list here; any other type throws
        /// instead of being silently dropped.
        /// </summary>
        public void AddPalette(Palette palette) {
            PaletteList targetList;
            switch (palette.PaletteType) {
                case PaletteTypes.GeneratedBridge:
                    targetList = _paletteStateTracker.BridgePalettes;
                    break;
                case PaletteTypes.Device:
                    targetList = _paletteStateTracker.DevicePalettes;
                    break;
                case PaletteTypes.User:
                    targetList = _paletteStateTracker.UserPalettes;
                    break;
                default:
                    throw new ArgumentException("This palette cannot be added using this method");
            }
                
            targetList.Add(palette);
        }

        public Palette CreateUserPalette(string paletteName) {
            return CreatePalette(paletteName, PaletteTypes.User);
        }

        /// <summary>
        /// Auto-bridge settings are applied before the palette joins a list, so it is never visible
        /// in its list without them.
        /// </summary>
        public Palette CreatePalette(string paletteName, PaletteTypes paletteType) {
            Palette palette = (Palette)(paletteType == PaletteTypes.User
                ? _paletteFactory.CreateUserPalette(paletteName)
                : _paletteFactory.Create(paletteName, PaletteOrigins.UserCreated, paletteType));
            _autoBridgeToProcessor.ApplyAutoBridgeToSettings(palette);
            AddPalette(palette);
            return palette;
        }

        /// <summary>
        /// Returns false only for system palettes, which are left in place; a palette missing from
        /// its list throws rather than returning false.
        /// </summary>
        public bool RemovePalette(Palette palette) {
            switch (palette.PaletteType) {
                case PaletteTypes.System:
                    if (IsLogDebugEnabled) { Log.DebugFormat("Not removing system palette [{0}]. Note that this is normal for palettes shown for a device.", palette.Name); }
                    return false;
                case PaletteTypes.GeneratedBridge:
                    RemovePaletteFromList(_paletteStateTracker.BridgePalettes, palette);
                    break;
                case PaletteTypes.Device:
                    RemovePaletteFromList(_paletteStateTracker.DevicePalettes, palette);
                    break;
                case PaletteTypes.User:
                    // Audio tag files are deleted before the palette leaves the list, and only
                    // user palettes have them deleted here.
                    _audioTagFileUtility.DeleteAudioTagFilesFor(palette.Colors.Cast<Color>());
                    RemovePaletteFromList(_paletteStateTracker.UserPalettes, palette);
                    break;
                default:
                    throw new ArgumentException("This palette cannot be removed using this method");
            }

            return true;
        }

        /// <summary>
        /// Throws when the palette is absent, so a double removal shows up instead of passing
        /// unnoticed.
        /// </summary>
        private static void RemovePaletteFromList(ICollection<Palette> removeFromList, Palette palette) {
            if (!removeFromList.Contains(palette)) {
                throw new ArgumentException("This list does not contain the specified palette!");
            }

            removeFromList.Remove(palette);
        }

        public void SelectPalette(Palette selectedPalette) {
            _paletteStateTracker.Palette = selectedPalette;
        }

        public void SelectColor(Color selectedColor) {
            _paletteStateTracker.Color = selectedColor;
        }

        public Palette CreateBridgePalette(Palette palette) {
            var bridgePalette = (Palette)_bridgePaletteGenerator.CreateBridgePalette(palette);
            _paletteStateTracker.BridgePalettes.Add(bridgePalette);
            return bridgePalette;
        }

        /// <summary>
        /// Unlike RemovePalette, this does not check membership and does not throw when the palette
        /// is absent.
        /// </summary>
        public void RemoveBridgePalette(Palette bridgePalette) {
            _paletteStateTracker.BridgePalettes.Remove(bridgePalette);
        }

        public void CopyColorsAtIndexes(Palette palette, List<int> colorIndexes) {
            IList<Color> colors = GetColorsAtIndexes(palette, colorIndexes);
            // Copies are cloned so later edits to the palette do not change what sits on the
            // clipboard.
            Color[] colorsToCopy = colors.Select(color => color.Clone(true)).ToArray();

            foreach (Color c in colorsToCopy) {
                // Conditions are cleared on the copies only; the colours in the palette keep
                // theirs.
                c.ColorConditions = null;
            }

            _clipboardUtility.SetClipboardData(colorsToCopy.ToArray());
        }

        /// <summary>
        /// Adds clones of the given colours, stopping once the palette would exceed the user colour
        /// limit. With a limit of 10, 8 existing colours and 5 to add, only the first 2 are added.
        /// </summary>
        public void AddColorsToPalette(Palette palette, IList<Color> colorsToAdd, int addPosition) {
            var localClones = new List<Color>();

            foreach (Color colorToAdd in colorsToAdd) {
                // The count includes clones already taken in this call, so the limit holds across
                // the whole batch.
                if (_maxPaletteColorsLimitConfig != null && palette.Colors.Count + localClones.Count + 1 > _maxPaletteColorsLimitConfig.MaxUserPaletteColorLimit)
                    break; 

                // Each colour gets its own copy of its audio tag file, so deleting one colour's
                // file does not affect the source colour.
                var localClone = colorToAdd.Clone(false);
                _audioTagFileUtility.CopyAudioTagToUniqueFile(localClone);
                localClones.Add(localClone);
            }

            // Nothing was added because the list was empty or the palette was already full; the
            // palette is not marked modified.
            if (localClones.Count == 0) {
                return;
            }

            // The palette's colour list keeps the order colours were added in, so the colours go
            // in at the insert position.
            {
                if (IsLogErrorEnabled) {
                    // This check runs only when error logging is on, and it only logs; it does not
                    // stop the insert.
                    if (addPosition < 0 || addPosition > palette.Colors.Count) {
                        //Adding colors with an invalid position will cause an exception twe can't handle
                        Log.ErrorFormat("Inserting {0} colors into palette [{1}] at index {2} will most likely generate an error.", localClones.Count, palette.Name, addPosition);
                    }
                }
                for (int i = 0; i < localClones.Count; i++) {
                    palette.Colors.Insert(addPosition + i, localClones[i]);
                }
            }
            palette.UpdateModifiedDate();

            // Fixed colour infos are cleared and bridging is queued, so bridge results follow the
            // new colour set.
            _bridgeColorInfoUtility.RemoveAllFixedColorInfos(palette);

            _bridgeProcessPaletteTaskManager.QueueBridgingUpdateFor(palette);
        }

        public void PasteColors(Palette palette) {
            Color[] clipboardColors = _clipboardUtility.GetClipboardDataOfType<Color[]>();
            // Pasted colours always go at the end and are subject to the same limit as any other
            // add.
            AddColorsToPalette(palette, clipboardColors, palette.Colors.Count);
        }

        /// <summary>
        /// Windows are closed and audio files deleted before removal, while the colours can still
        /// be found by index.
        /// </summary>
        public void DeleteColorsAtIndexes(Palette palette, List<int> colorIndexes) {
            IList<Color> colorsToDelete = GetColorsAtIndexes(palette, colorIndexes);

            _browsePaletteLauncher.CloseAllWindowsBasedOnColors(colorsToDelete);
            _audioTagFileUtility.DeleteAudioTagFilesFor(colorsToDelete);
            foreach (Color color in colorsToDelete) {
                palette.Colors.Remove(color);
            }
            palette.UpdateModifiedDate();
        }

        /// <summary>
        /// The colours at the given indexes, in ascending index order; the list passed in is sorted.
        /// </summary>
        private static IList<Color> GetColorsAtIndexes(Palette palette, List<int> colorIndexes) {
            colorIndexes.Sort();
            return colorIndexes.Select(index => (Color)palette.Colors[index]).ToList();
        }
    }
}
