using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjectSupport;

namespace WelroLio.Core.ColorObjectSupport
{
    /// <summary>
    /// Attribute bag keyed by string; also ISerializable, so entries must be serializable for the
    /// dictionary to round-trip.
    /// </summary>
    public interface IAttributeDictionary : IDictionary<string, object>, ISerializable
    {
        /// <summary>
        /// The check runs before insertion; when it returns false the dictionary is left unchanged.
        /// </summary>
        void AddIf(Func<bool> checkAction, string key, object value);

        // Add to the dictionary and return the value added, or the default value if nothing was added
        T AddAndGet<T>(string key, T value);

        // Get a value from the dictionary, or return default value if not found
        T GetValue<T>(string key);

        // Determine if a value exists in the dictionary, and return it if it does
        bool TryGetValue<T>(string key, out T value);

        // Get a value from the dictionary, or return the specified default value if not found
        T GetValueOrDefault<T>(string key, T defaultValue);

        // Determine if the specified key is found in the dictionary, and if the value matches
        bool ContainsKeyValue(string key, object value);

        // Enumerate all the entries that match the specified type
        IEnumerable<KeyValuePair<string, T>> EnumerateAs<T>();

        /// <summary>
        /// Typed shortcuts for reading a single attribute by key.
        /// </summary>
        string GetString(string key);
        DateTime GetDateTime(string key);

        // Gets the sub attributes for the attribute key, or null if not found
        IAttributeDictionary GetAttributes(string key);

        // Gets the sub attributes for the attribute key, or an empty dictionary
        IAttributeDictionary GetAttributesOrDefault(string key);

        double GetDouble(string key);

        /// <summary>
        /// Reads a value nested one level down, falling back to defaultValue when either key is
        /// absent.
        /// </summary>
        T GetSubAttributeOrDefault<T>(string attributesKey, string subAttributeKey, T defaultValue);
    }
}
