using System.Collections.Generic;
using System.Collections.Specialized;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ColorObjects {
    /// <summary>
    /// Collection of color values indexed by a string key.  Repeats the generic collection interface, but indexed by string instead of object.
    /// </summary>
    public interface IColorValueDictionary : IColorValueContainer, IDictionary<string, IColorValue>, INotifyCollectionChanged {
        /// <summary>
        /// Lock SyncRoot for compound updates, because the dictionary is shared.
        /// </summary>
        object SyncRoot { get; }
        bool HasValues { get; }
        /// <summary>
        /// This overload takes no key, so the key must come from the value itself, for example its
        /// DefaultKey.
        /// </summary>
        void Add(IColorValue colorValue);
        void Replace(string key, IColorValue colorValue);
        /// <summary>
        /// Replaces every matching entry with the given value, not just the one under this key.
        /// </summary>
        void ReplaceAllWith(string key, IColorValue colorValue);
        IList<IColorValue> FindByColorSpaceAndDisplayValue(ColorSpaces colorSpace, string displayValue);
        IColorValueDisplayRgb BestDisplayRgb { get; }
    }

    /// <summary>
    /// Yes is the first member, so it is the default value of the enum.
    /// </summary>
    public enum ColorValueGenerated {
        Yes,
        No
    }
}
