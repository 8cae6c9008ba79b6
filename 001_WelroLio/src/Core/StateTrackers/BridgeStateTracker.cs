using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using WelroLio.Core.Bridging;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;

namespace WelroLio.Core.StateTrackers
{
    /// <summary>
    /// Holds bridging state for the selected palette and sets which bridge targets are offered
    /// whenever the selection changes.
    /// </summary>
    [InjectedSingleton]
    public class BridgeStateTracker : IBridgeStateTracker
    {
        private readonly IPaletteStateTracker _paletteStateTracker;
        private readonly IBridgeToItemListManager _bridgeToItemListManager;
        private readonly IBridgeProcessPaletteTaskManager _bridgeProcessPaletteTaskManager;
        private readonly IAppLevelModel _appLevelModel;
        private bool _disposed;

        public BridgeStateTracker(IPaletteStateTracker paletteStateTracker, IBridgeToItemListManager bridgeToItemListManager, IBridgeProcessPaletteTaskManager bridgeProcessPaletteTaskManager, IAppLevelModel appLevelModel)
        {
            // Initialize dependencies.
            _paletteStateTracker = paletteStateTracker;
            _bridgeToItemListManager = bridgeToItemListManager;
            _bridgeProcessPaletteTaskManager = bridgeProcessPaletteTaskManager;
            _appLevelModel = appLevelModel;

            // Initialize events.
            _paletteStateTracker.PropertyChanged += OnPaletteTrackerPropertyChanged;
            _bridgeToItemListManager.BridgeToItemListPopulated += OnBridgeToItemListPopulated;
        }

        // Provide destructor and external disposal method to stop event handlers.
        ~BridgeStateTracker()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The guard makes disposal idempotent; finalization is suppressed only when called
        /// explicitly.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                _paletteStateTracker.PropertyChanged -= OnPaletteTrackerPropertyChanged;
                _bridgeToItemListManager.BridgeToItemListPopulated -= OnBridgeToItemListPopulated;

                _disposed = true;

                if (disposing)
                    GC.SuppressFinalize(this);
            }
        }

        public ObservableCollection<INamedBridgeItem> BridgeToItems
        {
            get { return _bridgeToItemListManager.BridgeToItems; }
        }

        public virtual bool IsBridgingEnabled
        {
            get
            {
                return _paletteStateTracker.HasSelectedPalette;
            }
        }

        public virtual bool IsBridgingAvailable
        {
            get
            {
                // Generated bridge palettes cannot themselves be bridged further.
                return IsBridgingEnabled && _paletteStateTracker.Palette.PaletteType != PaletteTypes.GeneratedBridge;
            }
        }

        public INamedBridgeItem CurrentBridgeToItem
        {
            get
            {
                // A bridge target whose file is missing is shown as the None item instead.
                if (IsBridgingEnabled &&
                    _paletteStateTracker.Palette.HasBridgeToItem &&
                    _paletteStateTracker.Palette.BridgeToItemStatus != ItemFileStatuses.Missing)
                {
                    return _paletteStateTracker.Palette.BridgeToItem;
                }

                // Make sure to properly support the "None" palette case.
                return BridgeToItemListManager.NoneBridgeToItem;
            }
            set
            {
                // Null is ignored so clearing the selection in the UI starts no bridging.
                if (value == null)
                    return;

                // With no selected palette the assignment does nothing.
                if (IsBridgingEnabled)
                {
                    Palette currentPalette = _paletteStateTracker.Palette;

                    // Start a bridging process with the new named bridge item.
                    _bridgeProcessPaletteTaskManager.SetAndBeginBridging(currentPalette, value);
                }
            }
        }

        private void OnBridgeToItemListPopulated()
        {
            if (IsBridgingEnabled)
            {
                Palette currentPalette = _paletteStateTracker.Palette;

                // Forward a notification to the UI if the current palette has bridging set.
                if (currentPalette.HasBridgeToItem)
                {
                    NotifyChanged("CurrentBridgeToItem");
                }
            }
        }

        private void OnPaletteTrackerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Palette")
            {
                // Availability is reset before notifying so listeners see the updated target list.
                ResetBridgeAvailability();

                // Forward the notification to whoever is listening.
                NotifyChanged("IsBridgingEnabled");
                NotifyChanged("IsBridgingAvailable");
                NotifyChanged("CurrentBridgeToItem");
            }
        }

        private void ResetBridgeAvailability()
        {
            if (!_paletteStateTracker.HasSelectedPalette)
                return;

            var currentSelectedPalette = _paletteStateTracker.Palette;

            // Order matters: defaults are applied first, then the None item, then the system
            // palette rules, which can override the defaults.
            ResetDefaultBridgeAvailability(currentSelectedPalette);

            SetNoBridgeToItemIsAvailable(currentSelectedPalette);
            ResetSystemPaletteBridgeAvailability(currentSelectedPalette);
        }

        private void ResetDefaultBridgeAvailability(Palette currentSelectedPalette)
        {
            // Need to know which palettes we are allowed to have available.
            string[] allowedNames = currentSelectedPalette.HasBridgePaletteNames
                ? currentSelectedPalette.BridgePaletteNames
                : new string[0];

            var palettes = _bridgeToItemListManager.BridgePalettes;
            foreach (var eachPalette in palettes)
            {
                eachPalette.IsAvailable = allowedNames.Contains(eachPalette.Name);
            }
        }

        /// <summary>
        /// Ensures that the ByPass bridging option is enabled only if the palette allows it.
        /// </summary>
        /// <param name="currentSelectedPalette"></param>
        private void SetNoBridgeToItemIsAvailable(Palette currentSelectedPalette)
        {
            var bridgeToItem = BridgeToItemListManager.NoneBridgeToItem;

            // This mode can only be enabled in the case of system palettes (regardless of whether it holds Zenvira or Default prefixes) and 
            // non-system palettes that don't require automatic bridging.  Can't "None Bridge" a Zenvira palette in non-Zenvira Cross Bridging mode.
            bridgeToItem.IsAvailable = currentSelectedPalette.PaletteType == PaletteTypes.System || !_appLevelModel.IsAutoBridgeToRequired;
        }

        /// <summary>
        /// Ensures any system palette has its availability properly set subject to the Zenvira Cross Bridging option.
        /// </summary>
        /// <param name="currentSelectedPalette"></param>
        private void ResetSystemPaletteBridgeAvailability(Palette currentSelectedPalette)
        {
            // When cross bridging is allowed, the default availability stands unchanged.
            if (_appLevelModel.IsZenviraCrossBridgingAllowed)
                return;

            bool isPaletteZenvira = currentSelectedPalette.NameHasZenviraPrefix;
            foreach (var eachBridgeToItem in BridgeToItems)
            {
                if (eachBridgeToItem.BridgeToMode == BridgeToModes.Palette)
                {
                    var eachPalette = (Palette) eachBridgeToItem;

                    // Ignore any non-system palettes.
                    bool isAvailable = eachPalette.PaletteType == PaletteTypes.System
                        ? isPaletteZenvira == eachPalette.NameHasZenviraPrefix
                        : eachPalette.IsAvailable;

                    // Assigns only on change to avoid raising redundant notifications.
                    if (eachPalette.IsAvailable != isAvailable)
                    {
                        eachPalette.IsAvailable = isAvailable;
                    }
                }
            }
        }

        #region INotifyPropertyChanged members

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
