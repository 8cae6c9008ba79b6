/*
 * Holds five independent open-or-closed flags for windows and raises a property change
 * notification for a flag each time it is set. Setters notify on every assignment, even when the
 * value has not changed, so listeners can receive repeated notifications for the same state.
 */
using WelroLio.Core.Config;
using WelroLio.UI.Models;

namespace WelroLio.Core.StateTrackers
{
    [InjectedSingleton]
    public class BrowsePaletteTracker : ViewModelBase, IBrowsePaletteTracker
    {
        /// <summary>
        /// Backing fields default to false, so every window is reported closed until its setter
        /// runs.
        /// </summary>
        private bool _isRelationWindowOpen;
        private bool _isTagsWindowOpen;
        private bool _isColorSimulationOpen;
        private bool _is3DCloudWindowOpen;
        private bool _is3DBookWindowOpen;

        public bool IsRelationWindowOpen
        {
            get { return _isRelationWindowOpen; }
            set 
            {
                _isRelationWindowOpen = value;
                // The string passed must match the property name exactly, or bound listeners
                // watching this property will not update.
                NotifyPropertyChanged("IsRelationWindowOpen");
            }
        }

        public bool IsTagsWindowOpen
        {
            get { return _isTagsWindowOpen; }
            set 
            { 
                _isTagsWindowOpen = value;
                NotifyPropertyChanged("IsTagsWindowOpen");
            }
        }

        public bool IsColorSimulationOpen
        {
            get { return _isColorSimulationOpen; }
            set 
            { 
                _isColorSimulationOpen = value;
                NotifyPropertyChanged("IsColorSimulationOpen");
            }
        }

        public bool Is3DCloudWindowOpen
        {
            get { return _is3DCloudWindowOpen; }
            set 
            { 
                _is3DCloudWindowOpen = value;
                NotifyPropertyChanged("Is3DCloudWindowOpen");
            }
        }

        public bool Is3DBookWindowOpen
        {
            get { return _is3DBookWindowOpen; }
            set 
            { 
                _is3DBookWindowOpen = value;
                NotifyPropertyChanged("Is3DBookWindowOpen");
            }
        }
    }
}
