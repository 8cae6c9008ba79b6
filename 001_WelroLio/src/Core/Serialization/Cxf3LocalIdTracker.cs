/*
 * Keeps the bookkeeping for one CxF3 read or write in three maps: per object type, local id to
 * object; per prefix, the last number handed out; and local id to element index. GenerateNextId
 * makes new ids, the Associate methods link ids to objects or indexes, and the Get and TryGet
 * methods look them up in either direction. Reset clears all three maps, so after it ids restart
 * at 1 for each prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.Config;

namespace WelroLio.Core.Serialization
{
    /// <summary>
    /// The local ids of one CxF3 read or write ("C1", "CS1", ...): which object each id stands for,
    /// per object type, and the index of the element that carries it.
    /// </summary>
    [InjectedSingleton]
    public class Cxf3LocalIdTracker : ICxf3LocalIdTracker
    {
        /// <summary>
        /// Inner maps are created on first use by ObjectsOfType, so the same id string can stand
        /// for different objects under different types.
        /// </summary>
        private readonly Dictionary<Type, Dictionary<string, object>> _objectsByType = new Dictionary<Type, Dictionary<string, object>>();
        /// <summary>
        /// A prefix missing from this map counts as 0.
        /// </summary>
        private readonly Dictionary<string, int> _lastIdByPrefix = new Dictionary<string, int>();
        private readonly Dictionary<string, uint> _indexById = new Dictionary<string, uint>();

        public void Reset()
        {
            _objectsByType.Clear();
            _lastIdByPrefix.Clear();
            _indexById.Clear();
        }

        public string GenerateNextId(string prefix)
        {
            int lastId;
            // TryGetValue leaves lastId at 0 for a new prefix, so the first call with "C" gives
            // "C1" and the next gives "C2".
            _lastIdByPrefix.TryGetValue(prefix, out lastId);
            _lastIdByPrefix[prefix] = ++lastId;
            return prefix + lastId;
        }

        private Dictionary<string, object> ObjectsOfType<T>()
        {
            Dictionary<string, object> objects;
            // Even a lookup adds an empty map for a type not seen before.
            if (!_objectsByType.TryGetValue(typeof(T), out objects))
            {
                objects = new Dictionary<string, object>();
                _objectsByType.Add(typeof(T), objects);
            }
            return objects;
        }

        public bool HasAssociatedObjectWithId<T>(string localId)
        {
            return localId != null && ObjectsOfType<T>().ContainsKey(localId);
        }

        public void AssociateObjectWithId<T>(string localId, T value)
        {
            // The indexer replaces an object already linked to this id without error, and a null
            // id throws ArgumentNullException.
            ObjectsOfType<T>()[localId] = value;
        }

        public void AssociateObjectsWithIds<T>(Dictionary<string, T> values)
        {
            foreach (var pair in values)
            {
                AssociateObjectWithId(pair.Key, pair.Value);
            }
        }

        public T GetObject<T>(string localId)
        {
            object value;
            // A null id is reported as not found instead of being passed to the dictionary.
            if (localId == null || !ObjectsOfType<T>().TryGetValue(localId, out value))
            {
                throw new KeyNotFoundException(string.Format("No {0} is associated with local id [{1}].", typeof(T).Name, localId));
            }
            return (T)value;
        }

        public bool DeassociateObjectWithId<T>(string localId)
        {
            return ObjectsOfType<T>().Remove(localId);
        }

        public IEnumerable<KeyValuePair<string, T>> EnumerateObjectsOfType<T>()
        {
            // ToList takes a copy, so callers can change associations while they loop over the
            // result.
            return ObjectsOfType<T>().Select(x => new KeyValuePair<string, T>(x.Key, (T)x.Value)).ToList();
        }

        public string GetLocalId<T>(T value)
        {
            string key;
            if (!TryGetLocalId(value, out key))
            {
                throw new KeyNotFoundException(string.Format("No local id is associated with [{0}].", value));
            }
            return key;
        }

        public bool TryGetLocalId<T>(T value, out string key)
        {
            // Linear search using Equals; when equal objects sit under several ids, the key
            // returned is the first in the dictionary's enumeration order.
            key = ObjectsOfType<T>().Where(x => Equals(x.Value, value)).Select(x => x.Key).FirstOrDefault();
            return key != null;
        }

        public void AssociateIdWithIndex(string localId, uint indexValue)
        {
            _indexById[localId] = indexValue;
        }

        public uint GetIndex(string localId)
        {
            // Throws KeyNotFoundException when AssociateIdWithIndex was never called for this id.
            return _indexById[localId];
        }
    }
}
