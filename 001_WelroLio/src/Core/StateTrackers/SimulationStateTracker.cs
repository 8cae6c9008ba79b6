/*
 * Builds a simulation palette showing the selected color under each illuminant from the illuminant
 * tracker. It holds one clone of the color per illuminant, named after that illuminant and given a
 * FixedIlluminantColorProvider for it. The palette is rebuilt when the palette tracker's Color
 * changes, or when the current color's Name, AutoBridgeColorValues or BridgedColor changes. It is
 * set to null when no color is selected. The bridge-to item comes from the top-level palette item
 * if the item tracker has one, otherwise from the bridge tracker.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Properties;
using WelroLio.UI.Models;

namespace WelroLio.Core.StateTrackers
{
    [InjectedSingleton]
    public class SimulationStateTracker : ViewModelBase, ISimulationStateTracker
    {
        /// <summary>
        /// Column count assigned to every simulation palette this tracker creates.
        /// </summary>
        public const int SimulationColorColumns = 4;

        private readonly IPaletteStateTracker _paletteStateTracker;
        private readonly IPaletteFactory _paletteFactory;
        private readonly IIlluminantStateTracker _illuminantStateTracker;
        private readonly IBridgeStateTracker _bridgeStateTracker;
        private readonly IItemStateTracker _itemStateTracker;

        private Palette _simulationPalette;
        private Color _currentSourceColor;
        private Palette _currentSourcePalette;

        public SimulationStateTracker(IPaletteStateTracker paletteStateTracker, IPaletteFactory paletteFactory, IIlluminantStateTracker illuminantStateTracker, IBridgeStateTracker bridgeStateTracker, IItemStateTracker itemStateTracker)
        {
            _paletteStateTracker = paletteStateTracker;
            _paletteFactory = paletteFactory;
            _illuminantStateTracker = illuminantStateTracker;
            _bridgeStateTracker = bridgeStateTracker;
            _itemStateTracker = itemStateTracker;
            _paletteStateTracker.PropertyChanged += OnPaletteStateTrackerPropertyChanged;
            // Builds the palette once at construction, so SimulationPalette is set, or null,
            // before any change event arrives.
            OnColorChanged();
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            _paletteStateTracker.PropertyChanged -= OnPaletteStateTrackerPropertyChanged;
            UnsubscribeFromCurrentColorEvents();
        }

        public Palette SimulationPalette
        {
            get { return _simulationPalette; }
            set
            {
                // Both notifications are raised because the title is derived from the palette.
                _simulationPalette = value;
                NotifyPropertyChanged("SimulationPalette");
                NotifyPropertyChanged("SimulationPaletteTitle");
            }
        }

        public string SimulationPaletteTitle
        {
            // With the resource text R and a palette named N, the title is "R (N)"; with no
            // palette it is just R.
            get { return SimulationPalette == null ? Resources.SimulationStateTracker_Simulation : string.Format("{0} ({1})", Resources.SimulationStateTracker_Simulation, SimulationPalette.Name); }
        }

        private void OnColorChanged()
        {
            UnsubscribeFromCurrentColorEvents();
            _currentSourceColor = _paletteStateTracker.Color;
            if (_currentSourceColor != null)
            {
                // Three illuminants, for example, yield three clones, listed in the illuminant
                // collection's order.
                ReadOnlyObservableCollection<IlluminantColor> illuminants = _illuminantStateTracker.Illuminants;
                List<Color> newColors = new List<Color>();
                foreach (IlluminantColor illuminant in illuminants)
                {
                    Color newColor = (Color)_currentSourceColor.Clone();
                    newColor.Name = illuminant.Name;
                    // The category is cleared on each clone, and each gets its own provider so its
                    // values follow that one illuminant.
                    newColor.Category = string.Empty;
                    FixedIlluminantColorProvider illuminantColorProvider = new FixedIlluminantColorProvider(illuminant);
                    newColor.AutoColorValues.IlluminantProvider = illuminantColorProvider;
                    newColors.Add(newColor);
                }
                SimulationPalette = CreateSimulationPalette(newColors);
                // Subscribing to the new color only after unsubscribing from the old one keeps
                // exactly one subscription at a time.
                _currentSourceColor.PropertyChanged += OnSourceColorPropertyChanged;
            }
            else
            {
                // A null palette makes the title fall back to the plain resource text.
                SimulationPalette = null;
            }
        }

        private void UnsubscribeFromCurrentColorEvents()
        {
            if (_currentSourceColor != null)
            {
                _currentSourceColor.PropertyChanged -= OnSourceColorPropertyChanged;
            }
        }

        private Palette CreateSimulationPalette(IList<Color> colors)
        {
            // The palette takes the source color's name, origin NotSet and type Simulation.
            Palette palette = (Palette)_paletteFactory.Create(_currentSourceColor.NameValues.Name, PaletteOrigins.NotSet, PaletteTypes.Simulation, colors.Cast<IColor>().ToList());
            palette.Columns = SimulationColorColumns;
            INamedBridgeItem bridgeToItem;
            // A top-level palette item takes precedence: its palette supplies the bridge item.
            // Otherwise the bridge tracker's current item is used.
            if (_itemStateTracker.HasTopLevelPaletteItems)
            {
                _currentSourcePalette = _itemStateTracker.TopLevelPalette;
                bridgeToItem = _currentSourcePalette.BridgeToItem;
            }
            else
            {
                _currentSourcePalette = _paletteStateTracker.Palette;
                bridgeToItem = _bridgeStateTracker.CurrentBridgeToItem;
            }
            palette.SetBridgeToItem(bridgeToItem, true);
            // The illuminant is copied to the bridged values, and the bridge info marked complete,
            // only if the bridge item was actually applied.
            if (palette.HasBridgeToItem)
            {
                SetFixedIlluminantOnBridgedColors(colors);
                palette.IsBridgeInfoComplete = true;
            }
            return palette;
        }

        private static void SetFixedIlluminantOnBridgedColors(IEnumerable<Color> colors)
        {
            foreach (Color color in colors)
            {
                // Bridge auto-values reuse the clone's fixed illuminant provider, so bridged
                // results use the same illuminant as the clone.
                color.AutoBridgeColorValues.IlluminantProvider = color.AutoColorValues.IlluminantProvider;
                if (color.HasBridgedColor)
                {
                    // The bridged color is cloned and its color conditions cleared before it gets
                    // the fixed illuminant.
                    Color bridgedColor = (Color)color.BridgedColor.Clone();
                    if (bridgedColor.HasColorConditions)
                    {
                        bridgedColor.ColorConditions = null;
                    }
                    bridgedColor.AutoColorValues.IlluminantProvider = color.AutoColorValues.IlluminantProvider;
                    // It is then stored as fixed bridged values, together with the existing
                    // description, value and out-of-gamut flag.
                    color.SetFixedBridgedColorValues(bridgedColor, color.BridgedValueDescription, color.BridgedValue, color.IsOutOfGamutForBridgedColor);
                }
            }
        }

        private void OnPaletteStateTrackerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Color")
            {
                OnColorChanged();
            }
        }

        private void OnSourceColorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The name feeds the palette name; the bridge properties feed the bridged values. Any
            // of them triggers a full rebuild.
            if (e.PropertyName == "Name" || e.PropertyName == "AutoBridgeColorValues" || e.PropertyName == "BridgedColor")
            {
                OnColorChanged();
            }
        }
    }
}
