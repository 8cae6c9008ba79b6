/*
 * Implements IPaletteStateTracker with fixed data. The constructor builds one color from a
 * spectral array through the injected IColorFactory, names it, attaches CMYK values and places it
 * in a nine-column palette inside a palette list. Every palette-list property returns that same
 * list, the capability flags are constant, and setters discard their values. Palette and
 * PaletteSizeWrapper build a new palette on each read instead of using the constructed one.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;

namespace WelroLio.Core.StateTrackers {
    public class PaletteStateTrackerDesignMock : IPaletteStateTracker {
        #region INotifyPropertyChanged Members

        /// <summary>
        /// Initialized to an empty delegate, so raising the event with no subscribers does not
        /// throw on null.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        #endregion

        public readonly Color DesignTimeColor;
        /// <summary>
        /// Static, yet assigned by every constructor call, so each new instance replaces the
        /// palette seen by all others.
        /// </summary>
        public static Palette DesignTimePalette;
        public readonly PaletteList DesignTimePaletteList;

        public PaletteStateTrackerDesignMock() {
            var spectral = new double[] {
                5.73, 9.25, 14.85, 22.26, 41.11, 64.69,
                75.83, 78.02, 78.63, 79.12, 79.85, 80.29,
                80.63, 80.84, 81.27, 82.85, 84.65, 85, 85.19,
                85.62, 85.85, 86.08, 85.77, 85.71, 85.52, 85.4,
                85.43, 85.48, 85.75, 86.13, 86.3, 86.2, 86.04,
                85.86, 86.01, 86.34, 86.49, 86.73, 86.97, 87.19
            };

            // Needs the injection container to be set up before construction, because the color
            // factory is resolved from it here.
            var colorFactory = InjectionContainerHolder.GetInstance<IColorFactory>();
            var color = colorFactory.CreateFromSpectral(ColorValueGenerated.No, spectral, 380);
            color.Name = "Design-Time Color Name";
            color.Category = "Some Category";
            // Attaches fixed CMYK values parsed from the comma-separated text to the sample color.
            color.SetFixedBridgedColorValues(null, "CMYK", "1, 2, 3, 4", true);

            DesignTimeColor = color;
            DesignTimePalette = new Palette { Columns = 9 };
            DesignTimePalette.Colors.Add(DesignTimeColor);
            DesignTimePaletteList = new PaletteList { DesignTimePalette };
        }

        #region IDisposable Members

        public void Dispose() {
        }

        #endregion

        #region IPaletteStateTracker Members

        /// <summary>
        /// Wraps the freshly built palette from the Palette getter, not DesignTimePalette, so the
        /// wrapped palette has no colors.
        /// </summary>
        public PaletteSizeWrapper PaletteSizeWrapper {
            get { return new PaletteSizeWrapper(Palette); }
        }

        public bool HasSelectedPalette {
            get { return true; }
        }

        public bool HasSelectedUserPalette {
            get { return true; }
        }

        public bool HasSelectedSystemPalette {
            get { return true; }
        }

        public bool HasSelectedUserPaletteWithColors {
            get { return true; }
        }

        public bool HasSelectedPaletteWithEditableColors {
            get { return true; }
        }

        public bool CanAddColorsToSelectedPalette {
            get { return true; }
        }

        public bool HasSelectedModifiablePalette {
            get { return true; }
        }
        
        /// <summary>
        /// The only capability flag that reports false; all the other HasSelected* and CanAdd*
        /// flags report true.
        /// </summary>
        public bool HasSelectedGeneratedBridgePalette {
            get { return false; }
        }

        public bool HasSelectedPaletteWithColors {
            get { return true; }
        }

        public bool HasSelectedExportablePalette {
            get { return true; }
        }

        public bool HasSelectedPaletteEligibleForAutoBridge {
            get { return true; }
        }

        public void NotifyColorChanged() {
            throw new System.NotImplementedException();
        }

        public Palette FindSystemPaletteById(string objectId) {
            throw new System.NotImplementedException();
        }

        public void AddSystemPalette(Palette palette) {
            throw new System.NotImplementedException();
        }

        public IEnumerable<IList<Palette>> AllPaletteLists {
            get { throw new System.NotImplementedException(); }
        }

        /// <summary>
        /// Returns a new object on every read, with CreatedDate taken at read time, so two reads
        /// never return the same instance.
        /// </summary>
        public Palette Palette {
            get {
                var palette = new Palette {
                    Name = "Design-Time Palette",
                    CreatedDate = System.DateTime.Now,
                    CustomerName = "My Customer Name",
                    CustomerNotes = "My Customer Notes"
                };
                return palette;
            }
            // Assignments are ignored, so reading Palette after setting it still gives a newly
            // built palette.
            set {
            }
        }

        public Color Color {
            get { return DesignTimeColor; }
            // Assignments are ignored; reads always return the color built in the constructor.
            set {
            }
        }

        public bool HasSelectedColor {
            get { return true; }
        }

        /// <summary>
        /// A new collection containing index 0 on every read, so changes made to it are not kept.
        /// </summary>
        public ObservableCollection<int> SelectedColorIndexes {
            get { return new ObservableCollection<int> {0}; }
        }

        public string SelectedColorCountDescription {
            get { return " (1 selected at design-time)"; }
        }

        /// <summary>
        /// All five palette-list properties return the same list object, which holds the one sample
        /// palette.
        /// </summary>
        public PaletteList SystemPalettes {
            get { return DesignTimePaletteList; }
        }

        public PaletteList BridgePalettes {
            get { return DesignTimePaletteList; }
        }

        public PaletteList DevicePalettes {
            get { return DesignTimePaletteList; }
        }

        public PaletteList ResourcePalettes {
            get { return DesignTimePaletteList; }
        }

        public PaletteList UserPalettes {
            get { return DesignTimePaletteList; }
        }

        /// <summary>
        /// Lookups by id find nothing: the indexer returns null and ContainsPalette returns false.
        /// </summary>
        public Palette this[string objectId] {
            get {
                return null;
            }
        }

        public bool ContainsPalette(string objectId) {
            return false;
        }

        #endregion
    }
}
