using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace WelroLio.Core.Utility
{
    /// <summary>
    /// Helpers on lists, collections and sequences (dictionaries included, as collections of
    /// key/value pairs).
    /// </summary>
    public static class CollectionExtensions
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
                collection.Add(item);
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
                action(item);
        }

        /// <summary>
        /// A null collection counts as empty.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
        {
            return collection == null || collection.Count == 0;
        }

        /// <summary>
        /// Element-by-element equality in order; two nulls are equal, a null and a non-null are not.
        /// </summary>
        public static bool EqualsEnumerable<T>(this IEnumerable<T> first, IEnumerable<T> second)
        {
            if (ReferenceEquals(first, second))
                return true;
            if (first == null || second == null)
                return false;
            return first.SequenceEqual(second);
        }

        /// <summary>
        /// A new list holding the same items typed as the base type TOut.
        /// </summary>
        public static IList<TOut> DowncastList<TOut, TIn>(this IList<TIn> list) where TIn : TOut
        {
            return list.Cast<TOut>().ToList();
        }

        public static string ToCsvList<T>(this IEnumerable<T> items)
        {
            return string.Join(", ", items);
        }

        public static string ToCsvListInvariantCulture<T>(this IEnumerable<T> items) where T : IFormattable
        {
            return string.Join(", ", items.Select(item => item.ToString(null, CultureInfo.InvariantCulture)));
        }
    }
}
