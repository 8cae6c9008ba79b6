/*
 * Keeps the list of illuminants the UI shows, a lookup by key over that list, and the current
 * selection. The list starts with a copy of the four built-in illuminants. The list, its read-only
 * wrapper and the key dictionary are each created on first access. Additions run through the
 * dispatcher wrapper, while removals and updates run on the caller's thread, and each change edits
 * both the list and the dictionary so they stay in step. When nothing is selected, or the selected
 * illuminant is removed, the selection falls back to D65 or D50, depending on the defaults
 * provider.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using WelroLio.Core.Config;
using WelroLio.Core.UI;
using WelroLio.UI.Core;
using WelroLio.Core.ColorObjects;
using WelroLio.Properties;
using WelroLio.UI.Models;

namespace WelroLio.Core.StateTrackers
{
    [InjectedSingleton]
    public class IlluminantStateTracker : ViewModelBase, IIlluminantStateTracker
    {
        public static readonly IlluminantColor DefaultAIlluminant = new IlluminantColor( Resources.Illuminant_Home__Tungsten_, Core.ColorObjects.IlluminantTypes.A, ObserverTypes.Two );
        
        public static readonly IlluminantColor DefaultD50Illuminant = new IlluminantColor( Resources.Illuminant_Viewing_Booth__D50_, Core.ColorObjects.IlluminantTypes.D50, ObserverTypes.Two );

        public static readonly IlluminantColor DefaultD65Illuminant = new IlluminantColor( Resources.Illuminant_Daylight__D65_, Core.ColorObjects.IlluminantTypes.D65, ObserverTypes.Ten );

        public static readonly IlluminantColor DefaultF2Illuminant = new IlluminantColor( Resources.Illuminant_Store__Fluorescent_, Core.ColorObjects.IlluminantTypes.F2, ObserverTypes.Two );
        
        private static readonly IList<IlluminantColor> DefaultIlluminants = new List<IlluminantColor>
		{
			IlluminantStateTracker.DefaultAIlluminant,
			IlluminantStateTracker.DefaultD50Illuminant,
			IlluminantStateTracker.DefaultD65Illuminant,
			IlluminantStateTracker.DefaultF2Illuminant,
		};

        /// <summary>
        /// Same instance as the D65 default, so reference comparisons between the two match.
        /// </summary>
        public static readonly IlluminantColor DefaultSrgbIlluminant = DefaultD65Illuminant;

        private IlluminantColor _defaultIlluminant;
        private readonly IIlluminantDefaultsProvider _illuminantDefaultsProvider;
        private readonly IDispatcherWrapper _dispatcherWrapper;
        private ObservableCollection<IlluminantColor> _illuminants;
        private ReadOnlyObservableCollection<IlluminantColor> _illuminantsWrapper;
        private Dictionary<String, IlluminantColor> _illuminantDictionary;
        private IlluminantColor _selectedIlluminant;

        public IlluminantStateTracker(IIlluminantDefaultsProvider illuminantDefaultsProvider, IDispatcherWrapper dispatcherWrapper)
        {
            _illuminantDefaultsProvider = illuminantDefaultsProvider;
            _dispatcherWrapper = dispatcherWrapper;
        }

        private IlluminantColor DefaultIlluminant
        {
            // Decided once, on first read: D65 when the provider reports IsDefaultIlluminantStore,
            // otherwise D50. Later changes in the provider are not picked up.
            get { return _defaultIlluminant ?? (_defaultIlluminant = _illuminantDefaultsProvider.IsDefaultIlluminantStore ? DefaultD65Illuminant : DefaultD50Illuminant); }
        }

        public ReadOnlyObservableCollection<IlluminantColor> Illuminants
        {
            // Wraps the same writable collection, so its changes and change notifications reach
            // readers of this property.
            get { return _illuminantsWrapper ?? (_illuminantsWrapper = new ReadOnlyObservableCollection<IlluminantColor>( WritableIlluminants )); }
        }

        private ObservableCollection<IlluminantColor> WritableIlluminants
        {
            // Copies the static default list, so adding to or removing from this collection leaves
            // the statics untouched.
            get { return _illuminants ?? (_illuminants = new ObservableCollection<IlluminantColor>( DefaultIlluminants )); }
        }

        private Dictionary<string, IlluminantColor> IlluminantDictionary
        {
            get
            {
                // Built once from whatever the list holds at first use. Dictionary.Add throws if
                // two entries share a key at that moment.
                if ( _illuminantDictionary == null )
                {
                    _illuminantDictionary = new Dictionary<string, IlluminantColor>();

                    foreach ( IlluminantColor illuminantColor in Illuminants )
                    {
                        _illuminantDictionary.Add(illuminantColor.Key, illuminantColor);
                    }
                }
                return _illuminantDictionary;
            }
        }

        public IlluminantColor SelectedIlluminant
        {
            // A null selection reads back as the default, and this lazy assignment raises no
            // change notification.
            get { return _selectedIlluminant ?? (_selectedIlluminant = DefaultIlluminant); }
            set
            {
                _selectedIlluminant = value;
                NotifyPropertyChanged("SelectedIlluminant");
            }
        }

        public void AddIlluminant(IlluminantColor illuminant)
        {
            _dispatcherWrapper.SafeDispatch(() =>
            {
                // The dictionary is added to first, so a duplicate key throws before the list
                // changes.
                IlluminantDictionary.Add(illuminant.Key, illuminant);
                WritableIlluminants.Add(illuminant);
            });
        }

        public void AddIlluminantRange(IEnumerable<IlluminantColor> illuminants)
        {
            foreach (IlluminantColor illuminant in illuminants)
            {
                String illuminantKey = illuminant.Key;

                // Illuminants with a null key, or with a key already tracked, are skipped
                // silently.
                if (illuminantKey != null && !ContainsIlluminant(illuminantKey))
                {
                    AddIlluminant(illuminant);
                }
            }
        }

        public void RemoveIlluminant(IlluminantColor illuminant)
        {
            // Captured before removal, because the selection is reset only when it was the removed
            // item.
            bool updatedSelectedIlluminant = (illuminant == SelectedIlluminant);

            WritableIlluminants.Remove(illuminant);

            if (updatedSelectedIlluminant)
            {
                SelectedIlluminant = DefaultIlluminant;
            }

            // Removal is by key, so any dictionary entry under this key goes, even if it is a
            // different object.
            IlluminantDictionary.Remove(illuminant.Key);
        }

        public Boolean UpdateIlluminant(IlluminantColor oldIlluminantColor, IlluminantColor newIlluminantColor)
        {
            if (WritableIlluminants.Contains(oldIlluminantColor))
            {
                // Indexes are taken before the list changes. For example, with [A, D50, D65, F2]
                // and D65 selected, both indexes are 2, so the selection moves to the replacement
                // at index 2. A selection not in the list gives -1 and never matches.
                int selectedIndex = WritableIlluminants.IndexOf(SelectedIlluminant);
                int oldIndex = WritableIlluminants.IndexOf(oldIlluminantColor);
                WritableIlluminants.Remove(oldIlluminantColor);
                WritableIlluminants.Insert(oldIndex, newIlluminantColor);
                IlluminantDictionary.Remove(oldIlluminantColor.Key);
                // The new key must not already belong to another entry, or this Add throws after
                // the list has already been changed.
                IlluminantDictionary.Add(newIlluminantColor.Key, newIlluminantColor);

                if (selectedIndex == oldIndex)
                {
                    SelectedIlluminant = newIlluminantColor;
                }

                return true;
            }

            return false;
        }

        public IlluminantColor FindIlluminant(Core.ColorObjects.IlluminantTypes illuminantType, ObserverTypes observer)
        {
            // Linear search of the list that returns the first match on both type and observer, or
            // null.
            return WritableIlluminants.FirstOrDefault(illuminantColor => illuminantColor.IlluminantType == illuminantType
                                                                    && illuminantColor.Observer == observer);
        }

        public IlluminantColor this[string illuminantKey]
        {
            // Throws KeyNotFoundException for an unknown key; check with ContainsIlluminant first.
            get { return IlluminantDictionary[illuminantKey]; }
        }

        public bool ContainsIlluminant(string illuminantKey)
        {
            return IlluminantDictionary.ContainsKey(illuminantKey);
        }
    }
}
