/*
 * Declares bookkeeping for CxF local ids: generating ids from a prefix, associating objects of a
 * given type with ids and finding them by id or by object, removing such links, listing them per
 * type, and mapping ids to unsigned indexes, with Reset declared alongside.
 */
using System.Collections.Generic;

namespace WelroLio.Core.Serialization
{
	public interface ICxf3LocalIdTracker
	{
		void Reset();
		string GenerateNextId(string prefix);
		bool HasAssociatedObjectWithId<T>(string localId);
		void AssociateObjectWithId<T>(string localId, T value);
		void AssociateObjectsWithIds<T>(Dictionary<string, T> values);
		T GetObject<T>(string localId);
		bool DeassociateObjectWithId<T>(string localId);
		IEnumerable<KeyValuePair<string, T>> EnumerateObjectsOfType<T>();
		string GetLocalId<T>(T value);
		bool TryGetLocalId<T>(T value, out string key);
		void AssociateIdWithIndex(string localId, uint indexValue);
		uint GetIndex(string localId);
	}
}
