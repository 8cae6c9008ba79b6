/*
 * Offers publish and subscribe as an injectable singleton by passing every call unchanged to the
 * injected event aggregator implementation. Its only state is the reference to that
 * implementation, so the order and delivery of events are decided there.
 */
using System;
using WelroLio.Core.Config;
using WelroLio.Core.Utility;

namespace WelroLio.Core.Events
{
    [InjectedSingleton]
    public class EventAggregatorWrapper : IEventAggregatorWrapper, IEventAggregatorBase
    {
        private readonly IEventAggregatorImplementation _eventAggregatorImplementation;

        public EventAggregatorWrapper(IEventAggregatorImplementation eventAggregatorImplementation)
        {
            _eventAggregatorImplementation = eventAggregatorImplementation;
        }

        public void Publish<TPayloadType>(TPayloadType payload)
        {
            _eventAggregatorImplementation.Publish(payload);
        }

        /// <summary>
        /// Publishes an event that carries no payload. Only the payload type is passed along.
        /// </summary>
        public void Publish<TPayloadType>()
        {
            _eventAggregatorImplementation.Publish<TPayloadType>();
        }

        /// <summary>
        /// Listeners are registered by payload type, as FilterRequestWatcher does for its request
        /// events.
        /// </summary>
        public void Subscribe<TPayloadType>(Action<TPayloadType> listener)
        {
             _eventAggregatorImplementation.Subscribe(listener);
        }

        public void Unsubscribe<TPayloadType>(Action<TPayloadType> listener)
        {
            _eventAggregatorImplementation.Unsubscribe(listener);
        }
    }
}
