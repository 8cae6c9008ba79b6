/*
 * Null-tolerant helpers for formatting dictionaries as text and for copying one without a given
 * key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace WelroLio.Core.Utility
{
    public static class DictionaryExtensions
    {
        public static bool IsNullOrEmpty<T1, T2>(this IDictionary<T1, T2> dict)
        {
            return dict == null || dict.Count == 0;
        }

        public static string ToLineSeparatedList<T1, T2>(this IDictionary<T1, T2> dict)
        {
            return dict.ToSeparatedList(Environment.NewLine);
        }
        public static string ToIndentedLineSeparatedList<T1, T2>(this IDictionary<T1, T2> dict)
        {
            return dict.ToSeparatedList(Environment.NewLine, "\t");
        }

        /// <summary>
        /// Each entry becomes prefix + "key: value" in the dictionary's enumeration order, joined
        /// by the separator, and a null prefix adds nothing. Example: {a: 1, b: 2} with ", " gives
        /// "a: 1, b: 2". A null or empty dictionary gives an empty string.
        /// </summary>
        public static string ToSeparatedList<T1, T2>(this IDictionary<T1, T2> dict, string itemSeparator, string itemPrefix = null)
        {
            if (dict.IsNullOrEmpty())
            {
                return string.Empty;
            }
            IEnumerable<string> enumerable = dict.Select(value => itemPrefix + string.Format("{0}: {1}", value.Key, value.Value));
            var list = string.Join(itemSeparator, enumerable);
            return list;
        }

        /// <summary>
        /// Returns a new Dictionary and leaves the source unchanged. The copy uses the default key
        /// comparer, and a key that is not present just yields a full copy.
        /// </summary>
        public static IDictionary<T1, T2> CopyWithoutKey<T1, T2>(this IDictionary<T1, T2> dict, T1 keyToRemove)
        {
            var newDict = new Dictionary<T1, T2>(dict);

            if ( newDict.ContainsKey(keyToRemove) )
            {
                newDict.Remove(keyToRemove);
            }

            return newDict;
        }
    }
}
