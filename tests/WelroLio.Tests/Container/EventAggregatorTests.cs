/*
 * Checks that the event aggregator wrapper delivers a payload to a subscriber only while it is
 * subscribed. It also checks that publishing with only a payload type still hands subscribers a
 * new, non-null payload.
 */
using System.Collections.Generic;
using WelroLio.Core.Config;
using WelroLio.Core.Events;
using Xunit;

namespace WelroLio.Tests.Container
{
    public class EventAggregatorTests
    {
        [Fact]
        public void PublishReachesSubscriberUntilItUnsubscribes()
        {
            IEventAggregatorWrapper eventAggregator = new EventAggregatorWrapper(new EventAggregatorImplementation());
            var received = new List<CultureConfiguredEventPayload>();
            // The same delegate is given to both Subscribe and Unsubscribe.
            System.Action<CultureConfiguredEventPayload> listener = received.Add;
            eventAggregator.Subscribe(listener);

            var payload = new CultureConfiguredEventPayload();
            eventAggregator.Publish(payload);
            eventAggregator.Unsubscribe(listener);
            eventAggregator.Publish(new CultureConfiguredEventPayload());

            // Only the first payload, the same instance, arrives; the publish after Unsubscribe
            // reaches no one.
            Assert.Equal(new[] { payload }, received);
        }

        [Fact]
        public void PublishWithoutPayloadGivesSubscribersANewPayload()
        {
            IEventAggregatorWrapper eventAggregator = new EventAggregatorWrapper(new EventAggregatorImplementation());
            var received = new List<CultureConfiguredEventPayload>();
            eventAggregator.Subscribe<CultureConfiguredEventPayload>(received.Add);

            // No payload is passed, only its type.
            eventAggregator.Publish<CultureConfiguredEventPayload>();

            Assert.Single(received);
            Assert.NotNull(received[0]);
        }
    }
}
