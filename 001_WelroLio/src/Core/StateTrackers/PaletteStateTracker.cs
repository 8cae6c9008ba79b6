/*
 * Holds the application's palette collections and the current palette, current color and color
 * selection, and raises PropertyChanged for them. The five palette lists are created on first
 * access, the device and user lists from the injection container, and the indexer searches them in
 * a fixed order by object id. Setting Palette moves the palette and color-collection subscriptions
 * from the old palette to the new one and announces the properties derived from it. The selected
 * color indexes announce a new count description whenever they change, and a size wrapper is
 * cached per palette for the tracker's lifetime.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Properties;
using WelroLio.Core.StateTrackers;
using StructureMap;
using WelroLio.Core.Synchronization;

namespace WelroLio.Core.StateTrackers
{
    [InjectedSingleton]
    public class PaletteStateTracker : IPaletteStateTracker, IPaletteDictionary, INotifyPropertyChanged
    {
        private PaletteList _systemPalettes;
        private PaletteList _bridgePalettes;
        private PaletteList _devicePalettes;

        private PaletteList _resourcePalettes;
        private PaletteList _userPalettes;

        private Palette _activePalette;
        /// <summary>
        /// Holds one wrapper per palette ever selected. Entries are not removed, so reselecting a
        /// palette returns the same wrapper instance.
        /// </summary>
        private readonly Dictionary<Palette, PaletteSizeWrapper> _paletteToWrapperMap;

        private Color _activeColor;

        public PaletteStateTracker()
        {
            _paletteToWrapperMap = new Dictionary<Palette, PaletteSizeWrapper>();
            SelectedColorIndexes = new ObservableCollection<int>();
            // SelectedColorIndexes is assigned only here, so this one subscription covers the
            // collection's whole life.
            SelectedColorIndexes.CollectionChanged += OnSelectedColorIndexesChanged;
        }

        public PaletteList SystemPalettes
        {
            get { return _systemPalettes ?? (_systemPalettes = new PaletteList()); }
        }

        public PaletteList BridgePalettes
        {
            get { return _bridgePalettes ?? (_bridgePalettes = new PaletteList()); }
        }

        public PaletteList DevicePalettes
        {
            // The device and user lists come from the container as SynchronizedPaletteList, unlike
            // the plain lists built for the other three.
            get { return _devicePalettes ?? (_devicePalettes = InjectionContainerHolder.GetInstance<SynchronizedPaletteList>()); }
        }

        public PaletteList ResourcePalettes
        {
            get { return _resourcePalettes ?? (_resourcePalettes = new PaletteList()); }
        }

        public PaletteList UserPalettes
        {
            get { return _userPalettes ?? (_userPalettes = InjectionContainerHolder.GetInstance<SynchronizedPaletteList>()); }
        }

        public Palette Palette
        {
            get { return _activePalette; }
            set
            {
                // Handlers are taken off the old palette before the field changes, so edits to a
                // palette that is no longer selected raise no notifications here.
                if (HasSelectedPalette)
                {
                    _activePalette.PropertyChanged -= OnPaletteChanged;
                    _activePalette.Colors.CollectionChanged -= OnPaletteColorsCollectionChanged;
                }
                _activePalette = value;
                if (HasSelectedPalette)
                {
                    _activePalette.PropertyChanged += OnPaletteChanged;
                    _activePalette.Colors.CollectionChanged += OnPaletteColorsCollectionChanged;
                }

                // The listed flags derive from the palette and are announced along with it; null
                // is allowed and turns the HasSelected flags false.
                NotifyChanged("Palette");
                NotifyChanged("PaletteSizeWrapper");
                NotifyChanged("HasSelectedPalette");
                NotifyChanged("HasSelectedUserPalette");
                NotifyChanged("HasSelectedUserPaletteWithColors");
                NotifyChanged("HasSelectedGeneratedBridgePalette");
                NotifyChanged("HasSelectedPaletteWithColors");
                NotifyChanged("HasSelectedPaletteWithEditableColors");
                NotifyChanged("CanAddColorsToSelectedPalette");
                NotifyChanged("HasSelectedModifiablePalette");
                NotifyChanged("HasSelectedExportablePalette");
            }
        }

        private void OnPaletteColorsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // This handler is attached only to the selected palette's Colors, by the Palette
            // setter.
            NotifyChanged("HasSelectedPaletteWithColors");
        }

        public PaletteSizeWrapper PaletteSizeWrapper
        {
            get
            {
                // Dictionary keys cannot be null, so the null case returns before any lookup or
                // insert.
                if (_activePalette == null)
                {
                    return null;
                }
                if (!_paletteToWrapperMap.ContainsKey(_activePalette))
                {
                    _paletteToWrapperMap.Add(_activePalette, new PaletteSizeWrapper(_activePalette));
                }
                return _paletteToWrapperMap[_activePalette];
            }
        }

        public bool HasSelectedPalette
        {
            get { return _activePalette != null; }
        }

        public bool HasSelectedPaletteWithColors
        {
            get { return HasSelectedPalette && Palette.Colors.Count > 0; }
        }

        public bool HasSelectedPaletteWithEditableColors
        {
            get { return HasSelectedPaletteWithColors && !Palette.AreAllColorsReadOnly; }
        }

        public bool HasSelectedUserPalette
        {
            get { return HasSelectedPalette && Palette.PaletteType == PaletteTypes.User; }
        }

        public bool HasSelectedSystemPalette
        {
            get { return HasSelectedPalette && Palette.PaletteType == PaletteTypes.System; }
        }

        public bool HasSelectedUserPaletteWithColors
        {
            get { return HasSelectedUserPalette && HasSelectedPaletteWithColors; }
        }

        public bool CanAddColorsToSelectedPalette
        {
            get { return HasSelectedPalette && Palette.CanUserAddColors; }
        }

        public bool HasSelectedModifiablePalette
        {
            get { return HasSelectedPalette && !Palette.IsReadOnly; }
        }

        public bool HasSelectedGeneratedBridgePalette
        {
            get { return HasSelectedPalette && Palette.PaletteType == PaletteTypes.GeneratedBridge; }
        }

        public bool HasSelectedExportablePalette
        {
            // A palette is exportable only if it has colors and is not read-only; for example, a
            // read-only palette with five colors gives false.
            get { return HasSelectedPaletteWithColors && !_activePalette.IsReadOnly; }
        }

        private void OnPaletteChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on the active palette is re-announced as a change of Palette
            // itself.
            NotifyChanged("Palette");
        }

        public Color Color
        {
            get { return _activeColor; }
            set
            {
                _activeColor = value;
                NotifyChanged("Color");
                NotifyChanged("HasSelectedColor");
            }
        }

        public bool HasSelectedColor
        {
            get { return _activeColor != null; }
        }

        public ObservableCollection<int> SelectedColorIndexes { get; private set; }

        public string SelectedColorCountDescription
        {
            get
            {
                // With nothing selected, the description is null rather than a zero count.
                if (SelectedColorIndexes.Count > 0)
                {
                    return string.Format(Resources.CurrentSubItemSelectedCount_Format, SelectedColorIndexes.Count);
                }
                return null;
            }
        }

        private void OnSelectedColorIndexesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyChanged("SelectedColorCountDescription");
        }

        /// <summary>
        /// Device palettes are included in this refresh.
        /// </summary>
        public void NotifyColorChanged()
        {
            // Each getter creates its list if it does not exist yet, so this call also initializes
            // all five lists.
            SystemPalettes.NotifyColorChanged();
            BridgePalettes.NotifyColorChanged();
            DevicePalettes.NotifyColorChanged();

            ResourcePalettes.NotifyColorChanged();
            UserPalettes.NotifyColorChanged();
        }

        public Palette FindSystemPaletteById(string objectId)
        {
            // Only the system list is searched, and the result is null when no object id matches.
            Palette palette = SystemPalettes
                .FirstOrDefault(x => x.ObjectId == objectId);
            return palette;
        }

        public void AddSystemPalette(Palette palette)
        {
            SystemPalettes.Add(palette);
        }

        private IEnumerable<IList<Palette>> _allPaletteLists;

        public IEnumerable<IList<Palette>> AllPaletteLists
        {
            // The array captures the five list instances once; because each getter caches its
            // list, they remain the same objects afterwards.
            get { return _allPaletteLists ?? (_allPaletteLists = new[] { SystemPalettes, BridgePalettes, DevicePalettes, ResourcePalettes, UserPalettes }); }
        }

        public Palette this[string objectId]
        {
            get
            {
                // Lists are searched in the order system, bridge, device, resource, user, and the
                // first match wins. An id present in both the system and user lists resolves to
                // the system palette.
                foreach (IList<Palette> paletteList in AllPaletteLists)
                {
                    Palette result = paletteList.FirstOrDefault(palette => palette.ObjectId == objectId);
                    if (result != null)
                    {
                        return result;
                    }
                }
                return null;
            }
        }

        public bool ContainsPalette(string objectId)
        {
            return this[objectId] != null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyChanged(string propertyName)
        {
            // Copying the delegate first means an unsubscribe between the null check and the call
            // cannot leave a null delegate to invoke.
            PropertyChangedEventHandler tempEvent = PropertyChanged;
            if (tempEvent != null)
            {
                tempEvent(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
