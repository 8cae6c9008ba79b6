/*
 * Exposes the sort order of the palette selected in the palette state tracker, and whether sorting
 * is allowed at all. Reads and writes go straight to that palette's color collection, and only
 * while a palette is selected and sortable. The tracker listens to the palette tracker and
 * re-raises both derived properties whenever its Palette property changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;

namespace WelroLio.Core.StateTrackers
{
    [InjectedSingleton]
    public class ColorSortStateTracker : IColorSortStateTracker, INotifyPropertyChanged
    {
        private readonly IPaletteStateTracker _paletteStateTracker;

        public ColorSortStateTracker(IPaletteStateTracker paletteStateTracker)
        {
            _paletteStateTracker = paletteStateTracker;
            _paletteStateTracker.PropertyChanged += OnPaletteStateTrackerChanged;
        }

        private void OnPaletteStateTrackerChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Palette")
            {
                // Both properties depend only on the palette, so a new palette can change either
                // one without any setter here running.
                NotifyChanged("CurrentSortOrder");
                NotifyChanged("IsSortingEnabled");
            }
        }

        public List<ColorSortOrder> SortOrderList
        {
            get { return ColorSortOrder.SortOrders; }
        }

        public bool IsSortingEnabled
        {
            get { return _paletteStateTracker.HasSelectedPalette && _paletteStateTracker.Palette.IsSortable; }
        }

        public ColorSortOrder CurrentSortOrder
        {
            // When sorting is disabled, reads return the default order and the setter drops the
            // value, so the palette is never touched.
            get { return IsSortingEnabled ? _paletteStateTracker.Palette.Colors.SortOrder : ColorSortOrder.DefaultSortOrder; }
            set
            {
                if (IsSortingEnabled)
                {
                    _paletteStateTracker.Palette.Colors.SortOrder = value;
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
