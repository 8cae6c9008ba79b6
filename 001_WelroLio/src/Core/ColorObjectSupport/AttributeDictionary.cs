/*
 * A serializable, string-keyed dictionary of loosely typed attribute values, with typed accessors
 * layered on the base Dictionary. Typed reads cast the stored object directly, so a value of the
 * wrong type throws InvalidCastException. The Try and OrDefault variants fall back only on a
 * missing key, not on a type mismatch. Nested attribute sets are stored as values of this same
 * type and are reached through GetAttributes and GetSubAttributeOrDefault. Equality is decided by
 * the EqualsEnumerable extension rather than by reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WelroLio.Core.Utility;

namespace WelroLio.Core.ColorObjectSupport
{
    [Serializable]
    public class AttributeDictionary
        : Dictionary<string, object>, IAttributeDictionary
    {
        public AttributeDictionary()
        {
        }

        /// <summary>
        /// Deserialization constructor that passes the stored entries to the base Dictionary, as a
        /// [Serializable] type deriving from Dictionary requires.
        /// </summary>
        protected AttributeDictionary(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// checkAction runs before anything is added; like Dictionary.Add, this throws
        /// ArgumentException if the key already exists.
        /// </summary>
        public void AddIf(Func<bool> checkAction, string key, object value)
        {
            if (checkAction())
                Add(key, value);
        }

        /// <summary>
        /// Lets a caller add a value and keep using it in one expression; it throws on a duplicate
        /// key just as Add does.
        /// </summary>
        public T AddAndGet<T>(string key, T value)
        {
            Add(key, value);

            return value;
        }

        public T GetValue<T>(string key)
        {
            // Throws KeyNotFoundException for a missing key and InvalidCastException for a value
            // of another type; unboxing a stored null to a value type also throws.
            return (T) this[key];
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            // With out var, T cannot be inferred, so this call binds to the base Dictionary lookup
            // rather than recursing into this method.
            if (TryGetValue(key, out var target))
            {
                // A present key holding a value of the wrong type throws here instead of returning
                // false.
                value = (T) target;

                return true;
            }

            value = default(T);

            return false;
        }

        public T GetValueOrDefault<T>(string key, T defaultValue)
        {
            return TryGetValue<T>(key, out var value)
                ? value
                : defaultValue;
        }

        public bool ContainsKeyValue(string key, object value)
        {
            // Returns false for a missing key; for a present key the stored value's Equals
            // decides, so a stored null throws.
            return TryGetValue(key, out var target) && target.Equals(value);
        }

        public IEnumerable<KeyValuePair<string, T>> EnumerateAs<T>()
        {
            foreach (var key in Keys)
            {
                // Every value must be of type T, otherwise enumeration stops partway with
                // InvalidCastException.
                yield return new KeyValuePair<string, T>(key, GetValue<T>(key));
            }
        }

        public string GetString(string key)
        {
            return GetValue<string>(key);
        }

        public DateTime GetDateTime(string key)
        {
            return GetValue<DateTime>(key);
        }

        public IAttributeDictionary GetAttributes(string key)
        {
            return GetValue<AttributeDictionary>(key);
        }

        public IAttributeDictionary GetAttributesOrDefault(string key)
        {
            // A new empty dictionary is allocated on each call, even when the key exists; it is
            // not stored, so additions made to a returned default are not kept.
            return GetValueOrDefault(key, new AttributeDictionary());
        }

        public bool TryGetAttributes(string key, out IAttributeDictionary value)
        {
            // Binds to TryGetValue<IAttributeDictionary>, so a stored value that is not an
            // attribute dictionary throws instead of returning false.
            return TryGetValue(key, out value);
        }

        public double GetDouble(string key)
        {
            return GetValue<double>(key);
        }

        public T GetSubAttributeOrDefault<T>(string attributesKey, string subAttributeKey, T defaultValue)
        {
            // Both the outer and the inner lookup fall back to defaultValue only when their key is
            // missing.
            return TryGetValue<IAttributeDictionary>(attributesKey, out var target)
                ? target.GetValueOrDefault(subAttributeKey, defaultValue)
                : defaultValue;
        }

        public bool Equals(AttributeDictionary other)
        {
            if (ReferenceEquals(null, other)) 
                return false;

            if (ReferenceEquals(this, other)) 
                return true;

            return this.EqualsEnumerable(other);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) 
                return false;

            if (ReferenceEquals(this, obj)) 
                return true;

            // The exact type check means an instance of a subclass never equals an
            // AttributeDictionary through this override.
            return obj.GetType() == typeof (AttributeDictionary) && Equals((AttributeDictionary) obj);
        }

        public override int GetHashCode()
        {
            // A constant hash keeps content-equal dictionaries on equal hashes, but every instance
            // lands in the same bucket of hashed collections.
            return 0;
        }

        public static bool operator ==(AttributeDictionary left, AttributeDictionary right)
        {
            // Static object.Equals treats two nulls as equal and otherwise dispatches to the
            // override above.
            return Equals(left, right);
        }

        public static bool operator !=(AttributeDictionary left, AttributeDictionary right)
        {
            return !Equals(left, right);
        }
    }
}
