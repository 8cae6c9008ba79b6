using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace WelroLio.Core.Utility
{
    /// <summary>
    /// Collection helpers the code calls on lists, observable collections, arrays and the project's dictionaries.
    /// </summary>
    public static class CollectionExtensions
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
                collection.Add(item);
        }

        /// <summary>
        /// The items as a non-generic list (the list itself when it already is one); null stays null.
        /// </summary>
        public static System.Collections.IList ToNonGenericList(this System.Collections.IEnumerable items)
        {
            return items == null ? null : items as System.Collections.IList ?? new System.Collections.ArrayList(items.Cast<object>().ToList());
        }

        public static void InsertRange<T>(this IList<T> list, int index, IEnumerable<T> items)
        {
            foreach (var item in items)
                list.Insert(index++, item);
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
                action(item);
        }

        /// <summary>
        /// True when both are null, or both hold equal items in the same order.
        /// </summary>
        public static bool EqualsEnumerable<T>(this IEnumerable<T> first, IEnumerable<T> second)
        {
            if (first == null || second == null)
                return first == null && second == null;
            return first.SequenceEqual(second);
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> items)
        {
            return items == null || !items.Any();
        }

        /// <summary>
        /// The items from index first to index last, both included.
        /// </summary>
        public static IList<T> GetItemsAtRange<T>(this IList<T> list, int first, int last)
        {
            return list.Skip(first).Take(last - first + 1).ToList();
        }

        public static IList<TOut> DowncastList<TOut, TIn>(this IList<TIn> list) where TIn : TOut
        {
            return list.Select(item => (TOut)item).ToList();
        }

        /// <summary>
        /// The items as text in the current culture, separated by ", " (for display and log lines).
        /// </summary>
        public static string ToCsvList<T>(this IEnumerable<T> items)
        {
            return ToCsvList(items, CultureInfo.CurrentCulture);
        }

        public static string ToCsvListInvariantCulture<T>(this IEnumerable<T> items)
        {
            return ToCsvList(items, CultureInfo.InvariantCulture);
        }

        private static string ToCsvList<T>(IEnumerable<T> items, IFormatProvider formatProvider)
        {
            return string.Join(", ", items.Select(item => Convert.ToString(item, formatProvider)));
        }

        /// <summary>
        /// One item per line, each indented by a tab (for log lines), as the dictionary form does.
        /// </summary>
        public static string ToIndentedLineSeparatedList<T>(this IEnumerable<T> items)
        {
            return string.Join(Environment.NewLine, items.Select(item => "\t" + item));
        }

        public static string ToSeparatedList<T>(this IEnumerable<T> items, string itemSeparator)
        {
            return string.Join(itemSeparator, items);
        }
    }
}
