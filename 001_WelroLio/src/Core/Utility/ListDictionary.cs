using System.Collections.Concurrent;
using System.Collections.Generic;

namespace WelroLio.Core.Utility
{
    /// <summary>
    /// This is a thread safe dictionary, adding to the same key with AddValue will create a list.
    /// </summary>
    /// <typeparam name="TKeyType">The type K of the dictionary's key.</typeparam>
    /// <typeparam name="TListItemType">The type V of the dictionary's value list values</typeparam>
    public class ListDictionary<TKeyType, TListItemType> : IListDictionary<TKeyType, TListItemType>
    {
        #region Properties

        private ConcurrentDictionary<TKeyType, List<TListItemType>> _internalDictionary = new ConcurrentDictionary<TKeyType, List<TListItemType>>();

        private ConcurrentDictionary<TKeyType, List<TListItemType>> InternalDictionary
        {
            // Created with the dictionary, so threads that use it at the same moment all share one.
            get { return _internalDictionary; }
        }

        /// <summary>
        /// The number of items (keys) in the dictionary.
        /// </summary>
        public int Count
        {
            get { return InternalDictionary.Count; }
        }

        #endregion // Properties

        #region Public Methods

        /// <summary>
        /// Adds a value to the list of the matching key, creating the list if needed.
        /// </summary>
        /// <param name="key">Key to add the value to</param>
        /// <param name="value">Value to add</param>
        public void AddValue(TKeyType key, TListItemType value)
        {
            List<TListItemType> current;
            // Get and add happen in one step, so every thread gets the list that is stored.
            current = InternalDictionary.GetOrAdd(key, k => new List<TListItemType>());

            // The inner List is not thread-safe, so adds to it are made under a lock on the list.
            lock (current)
            {
                current.Add(value);
            }
        }

        /// <summary>
        /// Gets the list of the matching key.
        /// </summary>
        /// <param name="key">Key to get value for</param>
        /// <param name="value">Value of the specified key, a default value will be returned if function returns false</param>
        /// <returns>True if success</returns>
        public bool TryGetValue(TKeyType key, out List<TListItemType> value)
        {
            // The live inner list is handed out, so changes to it affect the dictionary.
            return InternalDictionary.TryGetValue(key, out value);
        }

        /// <summary>
        /// Removes everything with the matching key
        /// </summary>
        /// <param name="key">Key to remove</param>
        /// <returns>True if success</returns>
        public bool Remove(TKeyType key)
        {
            List<TListItemType> value;
            return InternalDictionary.TryRemove(key, out value);
        }

        /// <summary>
        /// Removes values (list) in the matching key
        /// </summary>
        /// <param name="key">Key to remove</param>
        /// <param name="value"></param>
        public void RemoveValue(TKeyType key, TListItemType value)
        {
            // Throws KeyNotFoundException when the key is missing; removes only the first matching
            // item and keeps the key even if its list becomes empty.
            var list = InternalDictionary[key];
            list.Remove(value);
        }

        /// <summary>
        /// Remove value with specified key
        /// </summary>
        /// <param name="key">Key to get value for</param>
        /// <param name="value">Value of the specified key, a default value will be returned if function returns false</param>
        /// <returns>True if success</returns>
        public bool TryRemove(TKeyType key, out List<TListItemType> value)
        {
            return InternalDictionary.TryRemove(key, out value);
        }

        /// <summary>
        /// Removes values (list) in the matching key if specified value exists
        /// </summary>
        /// <param name="key">Key to remove</param>
        /// <param name="value"></param>
        public bool TryRemoveValue(TKeyType key, TListItemType value)
        {
            List<TListItemType> list;
            if (!InternalDictionary.TryGetValue(key, out list))
            {
                return false;
            }
            // Removes only the first matching item; the key stays even if its list becomes empty.
            return list.Remove(value);
        }

        /// <summary>
        /// Converts the IListDictionary object to a IDictionary with plain List
        /// </summary>
        /// <returns>Dictionary representation of IListDictionary</returns>
        public IDictionary<TKeyType, IList<TListItemType>> ToDictionary()
        {
            var dictionary = new Dictionary<TKeyType, IList<TListItemType>>();
            foreach (var kvp in InternalDictionary)
            {
                // Lists are shared, not copied, so later changes to the result or the dictionary
                // show up in both.
                dictionary.Add(kvp.Key, kvp.Value);
            }
            return dictionary;
        }

        #endregion // Public Methods
    }
}
