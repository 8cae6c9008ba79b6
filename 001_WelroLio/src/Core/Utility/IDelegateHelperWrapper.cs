/*
 * Declares typed Invoke and BeginInvoke overloads for Action delegates. Each argument is passed
 * through its own generic parameter, with up to three arguments for Invoke and up to four for
 * BeginInvoke. All the overloads return void, so no result comes back to the caller.
 */
using System;

namespace WelroLio.Core.Utility
{
    public interface IDelegateHelperWrapper
    {
        void Invoke(Action del);
        void Invoke<T>(Action<T> del, T param);
        void Invoke<T1, T2>(Action<T1, T2> del, T1 param1, T2 param2);
        void Invoke<T1, T2, T3>(Action<T1, T2, T3> del, T1 param1, T2 param2, T3 param3);
        void BeginInvoke(Action del);
        void BeginInvoke<T>(Action<T> del, T param);
        void BeginInvoke<T1, T2>(Action<T1, T2> del, T1 param1, T2 param2);
        void BeginInvoke<T1, T2, T3>(Action<T1, T2, T3> del, T1 param1, T2 param2, T3 param3);
        void BeginInvoke<T1, T2, T3, T4>(Action<T1, T2, T3, T4> del, T1 param1, T2 param2, T3 param3, T4 param4);
    }
}
