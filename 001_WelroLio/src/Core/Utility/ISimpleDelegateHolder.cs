/*
 * Holds delegates under object keys with no user object. They can be popped as a typed delegate,
 * popped as an Action, or popped and begun as an Action.
 */
using System;

namespace WelroLio.Core.Utility
{
	public interface ISimpleDelegateHolder
	{
		void PushDelegate(object key, Delegate action);
		TDelegateType PopDelegate<TDelegateType>(object key);
		Action PopAction(object key);
		void PopAndBeginAction(object key);
		void RemoveAllDelegates();
		bool HasDelegate(object key);
	}
}
