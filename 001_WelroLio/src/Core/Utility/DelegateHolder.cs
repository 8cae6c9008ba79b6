namespace WelroLio.Core.Utility
{
    using System;
    using System.Collections.Concurrent;

    /// <summary>
    ///   💌 container class that holds a delegate and a user object, to be returned with delegate when popped off holder
    /// </summary>
    /// <typeparam name = "TUserObjectType">User object type</typeparam>
    public class DelegateHolderItem<TUserObjectType>
    {
        public DelegateHolderItem(Delegate action, TUserObjectType userObject)
        {
            Action = action;
            UserObject = userObject;
        }

        public object Action { get; private set; }
        public TUserObjectType UserObject { get; private set; }
    }

    /// <summary>
    ///   📦 thread-safe class that stores a delegate along with a user object, removing all bindings between user object and the delegate when its popped on invoke
    /// </summary>
    /// <typeparam name = "TKeyType">unique key type</typeparam>
    /// <typeparam name = "TUserObjectType">user object type</typeparam>
    public class DelegateHolder<TKeyType, TUserObjectType> : IDelegateHolder<TKeyType, TUserObjectType>
    {
        ConcurrentDictionary<TKeyType, DelegateHolderItem<TUserObjectType>> _delegateHolderDictionary = new ConcurrentDictionary<TKeyType, DelegateHolderItem<TUserObjectType>>();
        /// <summary>
        /// The dictionary is created with the holder, so calls made at the same moment
        /// all share one dictionary.
        /// </summary>
        ConcurrentDictionary<TKeyType, DelegateHolderItem<TUserObjectType>> DelegateHolderDictionary { get { return _delegateHolderDictionary; } }

        /// <returns>true if able to add</returns>
        public bool PushDelegate(TKeyType key, Delegate action, TUserObjectType userObject)
        {
            // Returns false and keeps the existing entry when the key is already present.
            return DelegateHolderDictionary.TryAdd(key, new DelegateHolderItem<TUserObjectType>(action, userObject));
        }

        /// <summary>
        /// The result of the push is discarded, so a duplicate key is silently ignored.
        /// </summary>
        public void PushDelegate(TKeyType key, Delegate action) { PushDelegate(key, action, default(TUserObjectType)); }

        public bool PopDelegate<TDelegateType>(TKeyType key, out TDelegateType action, out TUserObjectType userObject)
        {
            DelegateHolderItem<TUserObjectType> holderItem;
            // TryRemove makes pop atomic, so only one caller can get a given entry.
            if (DelegateHolderDictionary.TryRemove(key, out holderItem))
            {
                // Throws InvalidCastException if the stored delegate is not TDelegateType. By then
                // the entry has already been removed.
                action = (TDelegateType)holderItem.Action;
                userObject = holderItem.UserObject;
                return true;
            }
            action = default(TDelegateType);
            userObject = default(TUserObjectType);
            return false;
        }

        public TUserObjectType GetUserObject(TKeyType key)
        {
            // Throws KeyNotFoundException when the key is absent, and leaves the entry in place.
            return DelegateHolderDictionary[key].UserObject;
        }

        public bool TryGetUserObject(TKeyType key, out TUserObjectType userObject)
        {
            DelegateHolderItem<TUserObjectType> holderItem;
            if (DelegateHolderDictionary.TryGetValue(key, out holderItem))
            {
                userObject = holderItem.UserObject;
                return true;
            }
            userObject = default(TUserObjectType);
            return false;
        }

        public TDelegateType PopDelegate<TDelegateType>(TKeyType key)
        {
            TDelegateType action;
            TUserObjectType userObject;
            // A missing key returns default(TDelegateType), usually null.
            PopDelegate(key, out action, out userObject); // no need to hold onto the user object on a popped action
            return action;
        }
        
        public bool RemoveDelegate(TKeyType key)
        {
            DelegateHolderItem<TUserObjectType> delegateHolderItem;
            return DelegateHolderDictionary.TryRemove(key, out delegateHolderItem);
        }

        public void RemoveAllDelegates() { DelegateHolderDictionary.Clear(); }

        /// <summary>
        /// Does not remove the delegate
        /// </summary>
        public bool HasDelegate(TKeyType key)
        {
            return DelegateHolderDictionary.ContainsKey(key);
        }
    }
}
