/*
 * Gives the container an IDelegateHelperWrapper built over a supplied IDelegateHelper. It holds no
 * state beyond that helper and adds no checks or threading of its own. How each call behaves, on
 * any thread or with a null delegate, is whatever the helper does.
 */
using System;
using WelroLio.Core.Config;

namespace WelroLio.Core.Utility
{
    /// <summary>
    /// Injectable wrapper over the injected DelegateHelper; each method forwards unchanged.
    /// Invoke goes up to three parameters, BeginInvoke up to four.
    /// </summary>
    [InjectedSingleton]
    public class DelegateHelperWrapper : IDelegateHelperWrapper
    {
        /// <summary>
        /// Inside this class the name DelegateHelper binds to this property, not to the
        /// DelegateHelper type that FocusManager calls, so every call here goes to the injected
        /// instance.
        /// </summary>
        private IDelegateHelper DelegateHelper { get; }

        /// <summary>
        /// Stored as given with no null check and used on every call.
        /// </summary>
        public DelegateHelperWrapper(IDelegateHelper delegateHelper)
        {
            DelegateHelper = delegateHelper;
        }

        public void Invoke(Action del)
        {
            DelegateHelper.Invoke(del);
        }

        public void Invoke<T>(Action<T> del, T param)
        {
            DelegateHelper.Invoke(del, param);
        }

        public void Invoke<T1, T2>(Action<T1, T2> del, T1 param1, T2 param2)
        {
            DelegateHelper.Invoke(del, param1, param2);
        }

        public void Invoke<T1, T2, T3>(Action<T1, T2, T3> del, T1 param1, T2 param2, T3 param3)
        {
            DelegateHelper.Invoke(del, param1, param2, param3);
        }

        public void BeginInvoke(Action del)
        {
            DelegateHelper.BeginInvoke(del);
        }

        public void BeginInvoke<T>(Action<T> del, T param)
        {
            DelegateHelper.BeginInvoke(del, param);
        }

        public void BeginInvoke<T1, T2>(Action<T1, T2> del, T1 param1, T2 param2)
        {
            DelegateHelper.BeginInvoke(del, param1, param2);
        }

        public void BeginInvoke<T1, T2, T3>(Action<T1, T2, T3> del, T1 param1, T2 param2, T3 param3)
        {
            DelegateHelper.BeginInvoke(del, param1, param2, param3);
        }

        public void BeginInvoke<T1, T2, T3, T4>(Action<T1, T2, T3, T4> del, T1 param1, T2 param2, T3 param3, T4 param4)
        {
            DelegateHelper.BeginInvoke(del, param1, param2, param3, param4);
        }
    }
}
