/*
 * Maps each key to a list of items. Items can be added or removed one at a time, or a key's whole
 * list can be removed.
 */
using System.Collections.Generic;

namespace WelroLio.Core.Utility
{
	public interface IListDictionary<TKeyType, TListItemType>
	{
		int Count { get; }
		void AddValue(TKeyType key, TListItemType value);
		bool TryGetValue(TKeyType key, out List<TListItemType> value);
		bool Remove(TKeyType key);
		void RemoveValue(TKeyType key, TListItemType value);
		bool TryRemove(TKeyType key, out List<TListItemType> value);
		bool TryRemoveValue(TKeyType key, TListItemType value);
		/// <summary>
		/// Hands the lists out as IList, while TryGetValue and TryRemove hand out the concrete List
		/// type.
		/// </summary>
		IDictionary<TKeyType, IList<TListItemType>> ToDictionary();
	}
}
