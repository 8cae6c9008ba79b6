/*
 * Reports which palette auto-bridging should use and announces a change when the tracked palette
 * changes. The choice is worked out on every read: the item tracker's top-level palette when the
 * current item is a container item, otherwise the palette tracker's palette. Only the palette
 * tracker's Palette change is forwarded, as a PaletteToAutoBridge notification; item changes raise
 * nothing here.
 */
using System.ComponentModel;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.ItemObjects;
using WelroLio.UI.Models;

namespace WelroLio.Core.StateTrackers
{
    [InjectedSingleton]
    public class AutoBridgePaletteTrackerModel : ViewModelBase, IAutoBridgePaletteTrackerModel
    {
        private readonly IPaletteStateTracker _paletteStateTracker;
        private readonly IItemStateTracker _itemStateTracker;

        public AutoBridgePaletteTrackerModel(IPaletteStateTracker paletteStateTracker, IItemStateTracker itemStateTracker)
        {
            _paletteStateTracker = paletteStateTracker;
            _itemStateTracker = itemStateTracker;

            // Notify others if we are tracking another palette to auto bridge.
            _paletteStateTracker.PropertyChanged += OnPaletteStateTrackerPropertyChanged;
        }

        // Destructor ensures event handlers (and this object) are freed up.
        ~AutoBridgePaletteTrackerModel()
        {
            Dispose();
        }

        protected override void OnDispose()
        {
            // This undoes the constructor's subscription; while it stays attached, the palette
            // tracker's event keeps a reference to this object.
            _paletteStateTracker.PropertyChanged -= OnPaletteStateTrackerPropertyChanged;
        }

        private void OnPaletteStateTrackerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Palette")
            {
                NotifyPropertyChanged("PaletteToAutoBridge");
            }
        }

        #region IAutoBridgePaletteTrackerModel members

        public bool HasPaletteToAutoBridge
        {
            // This runs the full PaletteToAutoBridge lookup each time and raises no change
            // notification under its own name.
            get { return PaletteToAutoBridge != null; }
        }

        /// <summary>
        /// Current item we're auto-bridging.
        /// </summary>
        public Palette PaletteToAutoBridge
        {
            get
            {
                if (_itemStateTracker.CurrentItem is ContainerItem)
                    return _itemStateTracker.TopLevelPalette;
                return _paletteStateTracker.Palette;
            }
        }

        #endregion
    }
}
