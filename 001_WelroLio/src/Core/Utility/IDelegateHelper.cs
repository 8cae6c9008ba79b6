/*
 * Runs delegates through typed overloads that take the delegate and its arguments separately.
 * Invoke has Action overloads for zero to three arguments plus one Func overload. Every
 * BeginInvoke overload, for zero to four arguments, returns void, so a caller gets no result and
 * no handle back, and any outcome must come through the delegate itself.
 */
using System;

namespace WelroLio.Core.Utility
{
	/*=========================================================================*/

	/// <summary>
	/// A wrapper around various delegate invocations and dispatcher invocations allowing
	/// consumers to abstract away the details.
	/// </summary>
	public interface IDelegateHelper
	{
		//=================================================================================
		// Invoke methods
		//=================================================================================

		void Invoke(Action del);
		void Invoke<T>(Action<T> del, T param);
		void Invoke<T1, T2>(Action<T1, T2> del, T1 param1, T2 param2);
		void Invoke<T1, T2, T3>(Action<T1, T2, T3> del, T1 param1, T2 param2, T3 param3);
		/// <summary>
		/// This is the only overload that returns a value to the caller; every other typed overload
		/// returns void.
		/// </summary>
		TResult Invoke<T1, T2, TResult>(Func<T1, T2, TResult> del, T1 param1, T2 param2);

		//=================================================================================
		// BeginInvoke methods
		//=================================================================================

		void BeginInvoke(Action del);
		void BeginInvoke<T>(Action<T> del, T param);
		void BeginInvoke<T1, T2>(Action<T1, T2> del, T1 param1, T2 param2);
		void BeginInvoke<T1, T2, T3>(Action<T1, T2, T3> del, T1 param1, T2 param2, T3 param3);
		void BeginInvoke<T1, T2, T3, T4>(Action<T1, T2, T3, T4> del, T1 param1, T2 param2, T3 param3, T4 param4);

		/// <summary>
		/// Untyped fallback: it takes any delegate with its arguments packed into an object array,
		/// so argument counts and types are not checked at compile time.
		/// </summary>
		void Invoke(Delegate del, params object[] args);
	}
}
