/*
 * Stores and retrieves delegates through a string-keyed delegate holder. The short type name of
 * whatever key object is passed serves as the real key.
 */
using System;
using WelroLio.Core.Config;
using WelroLio.Core.Network;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Utility
{
    [InjectedSingleton]
    public class SimpleDelegateHolder : ISimpleDelegateHolder
    {
        private readonly IDelegateHolder<string,object> _delegateHolder;
        private readonly IDelegateHelper _delegateHelper;

        public SimpleDelegateHolder(IDelegateHolder<string, object> delegateHolder,
                                    IDelegateHelper delegateHelper)
        {
            _delegateHolder = delegateHolder;
            _delegateHelper = delegateHelper;
        }

        public void PushDelegate(object key, Delegate action)
        {
            _delegateHolder.PushDelegate(GetRealKey(key), action);
        }

        private static string GetRealKey(object key)
        {
            // Any two keys of the same type share one slot, and so do types with the same name in
            // different namespaces. A null key throws NullReferenceException.
            return key.GetType().Name;
        }

        public TDelegateType PopDelegate<TDelegateType>(object key)
        {
            return _delegateHolder.PopDelegate<TDelegateType>(GetRealKey(key));
        }

        public Action PopAction(object key)
        {
            return PopDelegate<Action>(key);
        }

        public void PopAndBeginAction(object key)
        {
            Action action = PopAction(key);
            // The popped action is passed straight to the delegate helper's BeginInvoke.
            _delegateHelper.BeginInvoke(action);
        }

        public void RemoveAllDelegates()
        {
            _delegateHolder.RemoveAllDelegates();
        }

        public bool HasDelegate(object key)
        {
            return _delegateHolder.HasDelegate(GetRealKey(key));
        }
    }
}
