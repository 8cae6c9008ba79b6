/*
 * A string-keyed dictionary of object values with typed accessors. The generic TryGetValue
 * converts int and DateTime by parsing the stored value's string form and casts every other type
 * directly. GetValueOrDefault, the attribute getters and the sub-attribute lookup all build on it.
 * Equality goes through EqualsEnumerable, and a static extension returns the default when the
 * dictionary itself is null.
 */
namespace WelroLio.Core.Utility
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    ///   💖 customized attribute dictionary with strongly typed accessors
    /// </summary>
    [Serializable]
    public class AttributeDictionary : Dictionary<string, object>, IAttributeDictionary
    {
        #region Constructors and Destructors

        public AttributeDictionary() { }

        protected AttributeDictionary(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

        #endregion

        #region Public Methods

        /// <summary>
        /// checkAction is evaluated once; Dictionary.Add still throws ArgumentException when the
        /// key already exists.
        /// </summary>
        public void AddIf(Func<bool> checkAction, string key, object value)
        {
            if (checkAction())
            {
                base.Add(key, value);
            }
        }

        /// <summary>
        /// Same duplicate-key rule as Add; the passed value is returned so the call can be used
        /// inline.
        /// </summary>
        public T AddAndGet<T>(string key, T value)
        {
            base.Add(key, value);
            return value;
        }

        /// <summary>
        /// No conversion is done: a missing key throws KeyNotFoundException, and a boxed int read
        /// as double throws InvalidCastException.
        /// </summary>
        public T GetValue<T>(string key) { return (T)base[key]; }

        public bool TryGetValue<T>(string key, out T value)
        {
            object containerObject;
            if (base.TryGetValue(key, out containerObject))
            {
                if (typeof(T) == typeof(int))
                {
                    // Parses the text form, so a stored 42 or "42" both give 42; non-numeric text
                    // throws FormatException rather than returning false.
                    value = (T) (object) int.Parse(containerObject.ToString());
                }
                else if(typeof(T) == typeof(DateTime))
                {
                    DateTime outValue;
                    bool success = DateTime.TryParse(containerObject.ToString(), out outValue);
                    // Tries the current culture first, then the invariant culture. If both fail,
                    // value is DateTime.MinValue and false is returned.
                    success = success || DateTime.TryParse(containerObject.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out outValue);

                    value = (T) (object) outValue;
                    return success;
                }
                else
                {
                    // A stored value of a different type throws InvalidCastException rather than
                    // returning false.
                    value = (T) containerObject;    
                }
                
                return true;
            }
            value = default(T);
            return false;
        }

        public T GetValueOrDefault<T>(string key, T defaultValue)
        {
            T result;
            // Falls back to defaultValue only for a missing key or a failed DateTime parse; parse
            // and cast exceptions propagate to the caller.
            return !TryGetValue(key, out result) ? defaultValue : result;
        }

        public bool SetValueOrRemoveIfDefault<T>(string key, T value)
        {
            // Values equal to default(T), such as null, 0 or false, remove the key instead of
            // being stored; removing a missing key does nothing.
            if (Equals(value, default(T)))
            {
                this.Remove(key);
                return false;
            }
            this[key] = value;
            return true;
        }

        public bool ContainsKeyValue(string key, object value)
        {
            object dictionaryValue;
            // Uses the stored value's Equals, so a boxed int 1 does not match a long 1.
            return TryGetValue(key, out dictionaryValue) && dictionaryValue.Equals(value); 
        }

        public IEnumerable<KeyValuePair<string, T>> EnumerateAs<T>()
        {
            // Runs lazily, casting each value as it is reached. A value of another type throws
            // partway through, and changing the dictionary during enumeration throws.
            foreach (var key in Keys)
            {
                yield return new KeyValuePair<string, T>(key, GetValue<T>(key));
            }
        }
        #endregion

        #region Implicit IAttributeDictionary methods
        public string GetString(string key) { return GetValue<string>(key); }
        public DateTime GetDateTime(string key) { return GetValue<DateTime>(key); }
        public IAttributeDictionary GetAttributes(string key) { return GetValue<AttributeDictionary>(key);}
        /// <summary>
        /// When the key is missing, a new empty dictionary is returned on each call and is not
        /// stored.
        /// </summary>
        public IAttributeDictionary GetAttributesOrDefault(string key) { return GetValueOrDefault(key, new AttributeDictionary());}

        public bool TryGetAttributes(string key, out IAttributeDictionary value) { return TryGetValue(key, out value); }
        public double GetDouble(string key) { return GetValue<double>(key); }
        public T GetSubAttributeOrDefault<T>(string attributesKey, string subAttributeKey, T defaultValue)
        {
            IAttributeDictionary subDict;
            // Returns defaultValue when the outer key is missing; otherwise it looks the inner key
            // up in the nested dictionary.
            return TryGetValue(attributesKey, out subDict) ? subDict.GetValueOrDefault(subAttributeKey, defaultValue) : defaultValue;
        }
        #endregion

        public bool Equals(AttributeDictionary other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Null gives false and the same reference gives true; any other case takes the result
            // of EqualsEnumerable.
            return this.EqualsEnumerable(other);
        }

        // Requires Implementation of GetHashCode(). However, I can't find where someone would
        // use this as a dictionary. Param Hash unused.
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // Requires the exact type, so an instance of a subclass is never equal through this
            // overload.
            if (obj.GetType() != typeof(AttributeDictionary))
                return false;
            return Equals((AttributeDictionary)obj);
        }

        public override int GetHashCode()
        {
            // Returning one value for every instance keeps the hash consistent with Equals
            // whatever the contents are.
            return 0;
        }

        public static bool operator ==(AttributeDictionary left, AttributeDictionary right)
        {
            // object.Equals treats two nulls as equal and otherwise calls the overridden Equals.
            return Equals(left, right);
        }

        public static bool operator !=(AttributeDictionary left, AttributeDictionary right)
        {
            return !Equals(left, right);
        }
    }

    /// <summary>
    /// Extensions to handle the case of the AttributeDictionary actually being null....
    /// </summary>
    public static class AttributeDictionaryExtensions
    {
        public static T GetValueOrDefaultWithNullCheck<T>(this IAttributeDictionary dictionary, string key, T defaultValue)
        {
            // A null dictionary yields defaultValue instead of throwing.
            return dictionary != null ? dictionary.GetValueOrDefault<T>(key, defaultValue) : defaultValue;
        }
    }
}
