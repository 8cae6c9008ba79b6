/*
 * Stores delegates under keys, optionally with a user object, and returns them through pop, lookup
 * or removal. The key type parameter is contravariant, so a holder keyed by object can be used
 * where a holder keyed by string is expected.
 */
using System;

namespace WelroLio.Core.Utility
{
	public interface IDelegateHolder<in TKeyType, TUserObjectType>
	{
		/// <summary>
		/// Returns a bool, while the overload without a user object returns void.
		/// </summary>
		bool PushDelegate(TKeyType key, Delegate action, TUserObjectType userObject);
		void PushDelegate(TKeyType key, Delegate action);
		bool PopDelegate<TDelegateType>(TKeyType key, out TDelegateType action, out TUserObjectType userObject);

		TUserObjectType GetUserObject(TKeyType key);
		bool TryGetUserObject(TKeyType key, out TUserObjectType userObject);

		TDelegateType PopDelegate<TDelegateType>(TKeyType key);
		bool RemoveDelegate(TKeyType key);
		void RemoveAllDelegates();
		bool HasDelegate(TKeyType key);
	}
}
