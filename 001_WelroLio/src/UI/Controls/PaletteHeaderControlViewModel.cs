/*
 * View model for the palette header. It follows the palette state tracker's current palette and
 * shows a "/ShortName" header for palettes that are not sortable. It takes the header background
 * from the grid background option. When the tracked palette changes, it moves its PropertyChanged
 * subscription from the old palette to the new one, so only the current palette's Name changes
 * refresh the header text. The palette is not read at construction, so the header stays hidden and
 * empty until the tracker first reports a "Palette" change.
 */
using System.ComponentModel;
using System.Windows.Media;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.StateTrackers;
using WelroLio.UI.Models;

namespace WelroLio.UI.Controls
{
    public class PaletteHeaderControlViewModel : ViewModelBase
    {
        private readonly IPaletteStateTracker _paletteStateTracker;
        private readonly IOptionsModel _optionsModel;
        private Palette _palette;

        public PaletteHeaderControlViewModel(IPaletteStateTracker paletteStateTracker, IOptionsModel optionsModel)
        {
            _paletteStateTracker = paletteStateTracker;
            _optionsModel = optionsModel;
            _paletteStateTracker.PropertyChanged += PaletteStateTracker_PropertyChanged;
            _optionsModel.PropertyChanged += OptionsModel_PropertyChanged;
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            _paletteStateTracker.PropertyChanged -= PaletteStateTracker_PropertyChanged;
            StopListeningForPaletteChanges();
        }

        private void PaletteStateTracker_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Palette")
            {
                SetPalette(_paletteStateTracker.Palette);
            }
        }

        private void OptionsModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "GridBackgroundColor")
            {
                NotifyPropertyChanged("HeaderBackgroundColor");
            }
        }

        /// <summary>
        /// The old palette is unhooked before the field is replaced, so a palette that is no longer
        /// shown cannot raise header updates.
        /// </summary>
        private void SetPalette(Palette value)
        {
            StopListeningForPaletteChanges();
            _palette = value;
            NotifyPropertyChanged("IsHeaderVisible");
            NotifyPropertyChanged("HeaderText");

            // A null palette is allowed: it hides the header and empties the text.
            if (_palette != null)
            {
                _palette.PropertyChanged += OnPalettePropertyChanged;
            }
        }

        private void StopListeningForPaletteChanges()
        {
            if (_palette != null)
            {
                _palette.PropertyChanged -= OnPalettePropertyChanged;
            }
        }

        private void OnPalettePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                NotifyPropertyChanged("HeaderText");
            }
        }

        /// <summary>
        /// The header shows only when a palette is set and that palette is not sortable.
        /// </summary>
        public bool IsHeaderVisible
        {
            get
            {
                return _palette != null && !_palette.IsSortable;
            }
        }

        /// <summary>
        /// A palette with ShortName "Reds" yields "/Reds"; with no palette the text is empty.
        /// </summary>
        public string HeaderText
        {
            get
            {
                if (_palette != null)
                {
                    return string.Format("/{0}", _palette.ShortName);
                }

                return string.Empty;
            }
        }

        public System.Windows.Media.Color HeaderBackgroundColor
        {
            get
            {
                return _optionsModel.GridBackgroundColor;
            }
        }
    }
}
