using System;
using System.Collections.Generic;
using WelroLio.Core.Config;

namespace WelroLio.Core.Events
{
    /// <summary>
    /// Keeps the listeners of each payload type and calls them, in the order they subscribed, on
    /// the publishing thread. Safe to use from several threads; a listener may subscribe or
    /// unsubscribe while a publish is running.
    /// </summary>
    [InjectedSingleton]
    public class EventAggregatorImplementation : IEventAggregatorImplementation
    {
        private readonly object _syncRoot = new object();
        private readonly Dictionary<Type, List<Delegate>> _listeners = new Dictionary<Type, List<Delegate>>();

        public void Subscribe<TPayloadType>(Action<TPayloadType> listener)
        {
            lock (_syncRoot)
            {
                List<Delegate> listeners;
                if (!_listeners.TryGetValue(typeof(TPayloadType), out listeners))
                {
                    listeners = new List<Delegate>();
                    _listeners.Add(typeof(TPayloadType), listeners);
                }
                listeners.Add(listener);
            }
        }

        public void Unsubscribe<TPayloadType>(Action<TPayloadType> listener)
        {
            lock (_syncRoot)
            {
                List<Delegate> listeners;
                if (_listeners.TryGetValue(typeof(TPayloadType), out listeners))
                {
                    listeners.Remove(listener);
                }
            }
        }

        public void Publish<TPayloadType>(TPayloadType payload)
        {
            Delegate[] listeners;
            lock (_syncRoot)
            {
                List<Delegate> subscribed;
                if (!_listeners.TryGetValue(typeof(TPayloadType), out subscribed))
                {
                    return;
                }
                listeners = subscribed.ToArray();
            }

            foreach (var listener in listeners)
            {
                ((Action<TPayloadType>)listener)(payload);
            }
        }

        /// <summary>
        /// Publishes a new payload made with the payload type's parameterless constructor.
        /// </summary>
        public void Publish<TPayloadType>()
        {
            Publish(Activator.CreateInstance<TPayloadType>());
        }
    }
}
