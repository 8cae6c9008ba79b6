namespace WelroLio.Core.Events
{
    using System;

    /// <summary>
    /// <para>
    /// An event aggregator implementation that simply ignores any calls that use it.
    /// </para>
    /// </summary>
    public class EventAggregatorIgnoreImplementation : IEventAggregatorImplementation
    {
        /// <summary>
        /// Subscribes to events.
        /// </summary>
        public void Subscribe<TPayloadType>(Action<TPayloadType> listener)
        {
        }

        /// <summary>
        /// Unsubscribes from an event.
        /// </summary>
        public void Unsubscribe<TPayloadType>(Action<TPayloadType> listener)
        {
        }
        
        /// <summary>
        /// Publishes an event.
        /// </summary>
        public void Publish<TPayloadType>(TPayloadType payload)
        {
        }

        /// <summary>
        /// Publishes an event.
        /// </summary>
        public void Publish<TPayloadType>()
        {
        }
    }
}
