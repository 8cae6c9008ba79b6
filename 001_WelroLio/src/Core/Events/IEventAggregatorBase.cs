/*
 * Publish/subscribe keyed by payload type: listeners registered for a type get what is published
 * with that type.
 */
using System;

namespace WelroLio.Core.Events
{
    public interface IEventAggregatorBase
    {
        void Subscribe<TPayloadType>(Action<TPayloadType> listener);
        void Unsubscribe<TPayloadType>(Action<TPayloadType> listener);
        void Publish<TPayloadType>(TPayloadType payload);
        void Publish<TPayloadType>();
    }
}
