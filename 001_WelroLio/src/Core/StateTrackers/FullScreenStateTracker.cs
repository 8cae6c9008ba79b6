/*
 * Holds whether the UI is in full-screen mode and derives whether full screen is allowed.
 * AllowFullScreen stays true while in full-screen mode even if the selected palette no longer has
 * colors. Otherwise it follows the palette tracker's HasSelectedPaletteWithColors, whose change
 * notifications are re-raised here as AllowFullScreen.
 */
using System;
using System.ComponentModel;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.UI.Models;

namespace WelroLio.Core.StateTrackers
{
    [InjectedSingleton]
    public class FullScreenStateTracker : ViewModelBase, IFullScreenStateTracker
    {
        private readonly IPaletteStateTracker _paletteStateTracker;
        private bool _isInFullScreenMode;

        public FullScreenStateTracker(IPaletteStateTracker paletteStateTracker)
        {
            _paletteStateTracker = paletteStateTracker;
            _paletteStateTracker.PropertyChanged += OnPaletteStateTrackerPropertyChanged;
        }

        private void OnPaletteStateTrackerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasSelectedPaletteWithColors")
            {
                NotifyPropertyChanged("AllowFullScreen");
            }
        }

        public bool IsInFullScreenMode
        {
            get { return _isInFullScreenMode; }
            set
            {
                // Notifications are raised even when the value is unchanged. AllowFullScreen is
                // refreshed as well, because it depends on this flag.
                _isInFullScreenMode = value;
                NotifyPropertyChanged("IsInFullScreenMode");
                NotifyPropertyChanged("AllowFullScreen");
            }
        }

        public bool AllowFullScreen
        {
            get { return IsInFullScreenMode || _paletteStateTracker.HasSelectedPaletteWithColors; }
        }
    }
}
