/*
 * Stores a colour's values keyed by string and offers typed lookups per colour space, using keys
 * from an injected key provider. Adds made through this class raise CollectionChanged, and the
 * add, replace and replace-all helpers lock the collection's SyncRoot. Some lookups use fixed
 * keys, such as Cmyk or D50Lab; others scan all values of a type, and the Best properties prefer
 * retained values. The key provider and the event are not serialized, and the provider is fetched
 * again from the injection container on deserialization.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization;
using WelroLio.Core.ColorObjectSupport;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ColorObjects
{
    [Serializable]
    public class ColorValueDictionary : Dictionary<string, IColorValue>, IColorValueDictionary
    {
        /// <summary>
        /// Maps a colour space to its dictionary key; both constructors set it, and every fixed-key
        /// lookup depends on it.
        /// </summary>
        [NonSerialized]
        private readonly IColorValueKeyProvider _colorValueKeyProvider;

        public bool HasValues => Count > 0;

        /// <summary>
        /// Not serialized, so a deserialized dictionary has no listeners until they subscribe
        /// again.
        /// </summary>
        [field: NonSerialized]
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Every add, whether by value or by key, tells the listeners (the auto values of the colour).
        /// </summary>
        public new void Add(string key, IColorValue colorValue)
        {
            // A duplicate key throws ArgumentException before any event is raised, which is why
            // Replace removes first. This hides rather than overrides the base Add, so calls
            // through a Dictionary or interface reference skip the event.
            base.Add(key, colorValue);
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, colorValue));
        }

        public ColorValueDictionary(IColorValueKeyProvider colorValueKeyProvider)
        {
            _colorValueKeyProvider = colorValueKeyProvider;
        }

        /// <summary>
        /// Serialization constructor: the base restores the entries, and the key provider, which
        /// was not stored, is taken from the container.
        /// </summary>
        protected ColorValueDictionary(
            SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _colorValueKeyProvider = Config.InjectionContainerHolder.GetInstance<IColorValueKeyProvider>();
        }

        /// <summary>
        /// The lock used by Add, Replace and ReplaceAllWith; callers can lock it too, to group
        /// several operations.
        /// </summary>
        public object SyncRoot
        {
            get { return ((System.Collections.ICollection) this).SyncRoot; }
        }

        public void Add(IColorValue colorValue)
        {
            lock (SyncRoot)
            {
                // Keys the value by its own DefaultKey, so adding two values with the same default
                // key throws.
                Add(colorValue.DefaultKey, colorValue);
            }
        }

        /// <summary>
        /// Removing a missing key does nothing, so this also works as add-or-update. Only the Add
        /// event is raised; the removal raises none.
        /// </summary>
        public void Replace(string key, IColorValue colorValue)
        {
            lock (SyncRoot)
            {
                Remove(key);
                Add(key, colorValue);
            }
        }

        /// <summary>
        /// Clear raises no event here, so listeners see only the single Add; afterwards the
        /// dictionary holds just this value.
        /// </summary>
        public void ReplaceAllWith(string key, IColorValue colorValue)
        {
            lock (SyncRoot)
            {
                Clear();
                Add(key, colorValue);
            }
        }

        /// <summary>
        /// Exact, case-sensitive match on DisplayValue within one colour space; returns an empty
        /// list when nothing matches.
        /// </summary>
        public IList<IColorValue> FindByColorSpaceAndDisplayValue(ColorSpaces colorSpace, string displayValue)
        {
            var colorValues =
                Values.Where(x => (x.ColorSpace == colorSpace) && string.Equals(x.DisplayValue, displayValue)).ToList();
            return colorValues;
        }

        #region Additional Retention API

        /// <summary>
        /// A deferred query that filters when enumerated, so it reflects changes made after the
        /// property was read.
        /// </summary>
        public IEnumerable<KeyValuePair<string, IColorValue>> RetainedColorValues
        {
            get { return this.Where(keyPair => keyPair.Value.IsRetained); }
        }

        #endregion Additional Retention API

        #region IColorValueDictionary

        /// <summary>
        /// Matches by runtime type, so every value implementing T is returned, whatever key it is
        /// stored under.
        /// </summary>
        private IEnumerable<T> FindColorValueOfType<T>() where T : IColorValue
        {
            lock (SyncRoot)
            {
                return Values.Where((colorValue => colorValue is T)).Select((colorValue => (T) colorValue));
            }
        }

        private bool ContainsKey(ColorSpaces colorSpace)
        {
            return ContainsKey(_colorValueKeyProvider.GenerateKey(colorSpace));
        }

        /// <summary>
        /// Returns null when the key is absent; a value of another type stored under that key makes
        /// the cast throw InvalidCastException.
        /// </summary>
        private T GetColorValue<T>(ColorSpaces colorSpace) where T : class
        {
            IColorValue colorValue;
            if (TryGetValue(_colorValueKeyProvider.GenerateKey(colorSpace), out colorValue))
            {
                return (T) colorValue;
            }
            return null;
        }

        public bool HasCmyk
        {
            get { return ContainsKey(ColorSpaces.Cmyk); }
        }

        public IColorValueCmyk Cmyk
        {
            get { return GetColorValue<IColorValueCmyk>(ColorSpaces.Cmyk); }
        }

        public bool HasCmykPlusN
        {
            get { return ContainsKey(ColorSpaces.CmykPlusN); }
        }

        public IColorValueCmykPlusN CmykPlusN
        {
            get { return GetColorValue<IColorValueCmykPlusN>(ColorSpaces.CmykPlusN); }
        }

        public bool HasHtml
        {
            get { return ContainsKey(ColorSpaces.Html); }
        }

        public IColorValueHtml Html
        {
            get { return GetColorValue<IColorValueHtml>(ColorSpaces.Html); }
        }

        /// <summary>
        /// True for a Lab value under any key or illuminant, unlike HasD50Lab, which checks one
        /// fixed key.
        /// </summary>
        public bool HasLab
        {
            get
            {
                var colorValues = FindColorValueOfType<IColorValueLab>();
                return colorValues.Any();
            }
        }

        public bool HasD50Lab
        {
            get { return ContainsKey(_colorValueKeyProvider.D50LabKey); }
        }

        public IColorValueLab D50Lab
        {
            get
            {
                IColorValue colorValue;
                if (TryGetValue(_colorValueKeyProvider.D50LabKey, out colorValue))
                {
                    return (IColorValueLab) colorValue;
                }
                return null;
            }
        }

        /// <summary>
        /// Chooses among all Lab values using the rule in GetBestColorValue.
        /// </summary>
        public IColorValueLab BestLab
        {
            get
            {
                var colorValues = FindColorValueOfType<IColorValueLab>();
                return GetBestColorValue(colorValues);
            }
        }


        public bool HasLch
        {
            get
            {
                var colorValues = FindColorValueOfType<IColorValueLch>();
                return colorValues.Any();
            }
        }

        public bool HasD50Lch
        {
            get { return ContainsKey(_colorValueKeyProvider.D50LchKey); }
        }

        public IColorValueLch D50Lch
        {
            get
            {
                IColorValue colorValue;
                if (TryGetValue(_colorValueKeyProvider.D50LchKey, out colorValue))
                {
                    return (IColorValueLch) colorValue;
                }
                return null;
            }
        }

        public IColorValueLch BestLch
        {
            get
            {
                var colorValues = FindColorValueOfType<IColorValueLch>();
                return GetBestColorValue(colorValues);
            }
        }

        public bool HasMunsell
        {
            get { return ContainsKey(ColorSpaces.Munsell); }
        }

        public IColorValueMunsell Munsell
        {
            get { return GetColorValue<IColorValueMunsell>(ColorSpaces.Munsell); }
        }

        public bool HasSpectral
        {
            get
            {
                var colorValues = FindColorValueOfType<IColorValueSpectral>();
                return colorValues.Any();
            }
        }

        public IColorValueSpectral BestSpectral
        {
            get
            {
                var colorValues = FindColorValueOfType<IColorValueSpectral>();
                return GetBestColorValue(colorValues);
            }
        }

        /// <summary>
        /// Takes the first value, then lets each retained value replace it. The result is the last
        /// retained value in enumeration order, or the first value when none is retained, or
        /// default(T) (null for these interfaces) when empty. Example: A, B retained, C retained
        /// gives C; A, B gives A.
        /// </summary>
        private static T GetBestColorValue<T>(IEnumerable<T> colorValues) where T : IColorValue
        {
            var bestColorValue = default(T);
            var foundFirstColorValue = false;
            foreach(var colorValue in colorValues)
            {
                if(!foundFirstColorValue || colorValue.IsRetained)
                {
                    bestColorValue = colorValue;
                    foundFirstColorValue = true;
                }
            }
            return bestColorValue;
        }

        /// <summary>
        /// Picks among all display RGB readings by the rule in GetBestColorValue; null when there are none.
        /// </summary>
        public IColorValueDisplayRgb BestDisplayRgb
        {
            get { return GetBestColorValue(FindColorValueOfType<IColorValueDisplayRgb>()); }
        }

        /// <summary>
        /// Keyed by ColorSpaces.sRgb, separate from the Rgb entry, though both read as
        /// IColorValueRgb.
        /// </summary>
        public bool HasSrgb
        {
            get { return ContainsKey(ColorSpaces.sRgb); }
        }

        public IColorValueRgb Srgb
        {
            get { return GetColorValue<IColorValueRgb>(ColorSpaces.sRgb); }
        }

        public bool HasRgb
        {
            get { return ContainsKey(ColorSpaces.Rgb); }
        }

        public IColorValueRgb Rgb
        {
            get { return GetColorValue<IColorValueRgb>(ColorSpaces.Rgb); }
        }

        #endregion IColorValueDictionary
    }
}
