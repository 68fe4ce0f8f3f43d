using System;
using System.Collections.Generic;
using RENDANOR.EventMessaging;
using RENDANOR.EventMessaging.GenericSubscriber;
using Xunit;
using TdmsSupportedDataTypes = RENDANOR.TDMS.ReadWrite.TdmsSupportedDataTypes;

namespace RENDANOR.Tests.Messaging
{
    public class EventAggregatorTests
    {
        /// <summary>
        /// The Id read back drops the top bit of CanId: 0x80000123 comes back as 0x123.
        /// </summary>
        static GenericCanMessage Can(string bus) =>
            new GenericCanMessage(new GenericCanMessageStruct { Interface = bus, CanId = 0x80000123, TimeStamp = DateTime.UtcNow, DLC = 2, Data = new byte[] { 1, 2 } });

        [Fact]
        public void Publish_ReachesOnlySubscribersWhoseDetailsMatch()
        {
            var aggregator = new EventAggregator();
            var publisher = new Publisher(aggregator);
            var can1 = new List<EventAggregatorMessage>();
            var analog = new List<EventAggregatorMessage>();
            var plain = new List<string>();
            // The returned subscription is kept so it can be handed to UnSubscribe at the end.
            var can1Subscription = aggregator.Subscribe<EventAggregatorMessage>(can1.Add, new SubscriptionList(new List<string> { "CAN1" }));
            aggregator.Subscribe<EventAggregatorMessage>(analog.Add, new AnalogChannelSubscription(new List<SubscribedAnalogChannel>
            {
                new SubscribedAnalogChannel("127.0.0.1", 5000, 3, new TdmsFileDestination("G", "C")),
            }));
            // An empty list still receives strings, since only EventAggregatorMessages go through
            // the filter.
            aggregator.Subscribe<string>(plain.Add, new SubscriptionList(new List<string>()));

            publisher.PublishMessage<EventAggregatorMessage>(Can("CAN1"));
            // CAN2 is not in the list, so this message reaches nobody.
            publisher.PublishMessage<EventAggregatorMessage>(Can("CAN2"));
            publisher.PublishMessage<EventAggregatorMessage>(new AnalogChannelMessage(new short[] { 1 }, TdmsSupportedDataTypes.Int16, new AnalogChannelPublicationDetails("127.0.0.1", 5000, 3)));
            // Channel 4 is not subscribed, so only the channel 3 message lands in analog.
            publisher.PublishMessage<EventAggregatorMessage>(new AnalogChannelMessage(new short[] { 1 }, TdmsSupportedDataTypes.Int16, new AnalogChannelPublicationDetails("127.0.0.1", 5000, 4)));
            // Only EventAggregatorMessages are filtered; anything else reaches every subscriber of its type.
            publisher.PublishMessage("not filtered");
            // Published under its runtime type, not EventAggregatorMessage: nobody subscribed to it.
            publisher.PublishMessage(Can("CAN1"));

            // Exactly one: the CAN1 message published under its runtime type was not delivered
            // here.
            Assert.Equal(0x123u, Assert.IsType<GenericCanMessage>(Assert.Single(can1)).Id);
            Assert.Equal(3, ((AnalogChannelPublicationDetails)Assert.Single(analog).publicationDetails).ChannelNumber);
            Assert.Equal(new[] { "not filtered" }, plain);

            aggregator.UnSubscribe(can1Subscription);
            publisher.PublishMessage<EventAggregatorMessage>(Can("CAN1"));
            // Still one after UnSubscribe, so the later CAN1 message was not delivered.
            Assert.Single(can1);
        }

        [Theory]
        [InlineData("127.0.0.1", 5000, -1, true)]   // device publication: address only
        [InlineData("127.0.0.2", 5000, -1, false)]
        [InlineData("127.0.0.1", 9999, 7, true)]    // channel publication: address and channel number, port not compared
        [InlineData("127.0.0.1", 5000, 8, false)]
        [InlineData("127.0.0.2", 5000, 7, false)]
        public void AnalogChannelSubscription_MatchesByAddressAndChannel(string ip, int port, int channel, bool expected)
        {
            var subscription = new AnalogChannelSubscription(new List<SubscribedAnalogChannel>
            {
                new SubscribedAnalogChannel("127.0.0.1", 5000, 7, new TdmsFileDestination("G", "C")),
            });
            // In the data rows a negative channel selects a device publication.
            IPublicationDetails publication = channel < 0 ? (IPublicationDetails)new TcpIpDevicePublicationDetails(ip, port) : new AnalogChannelPublicationDetails(ip, port, channel);

            Assert.Equal(expected, subscription.SubscriptionMatches(publication));
            // A plain string publication never matches an analog channel subscription.
            Assert.False(subscription.SubscriptionMatches(new PublicationString("127.0.0.1")));
        }

        [Fact]
        public void CompositeMatchesPositionally_AggregatMatchesAny()
        {
            var composite = new SubscriptionComposite();
            composite.Add(new SubscriptionString("A"));
            composite.Add(new TcpIpDeviceSubscriptionDetails("127.0.0.1", 5000));
            var publication = new PublicationComposite();
            publication.Add(new PublicationString("A"));
            publication.Add(new TcpIpDevicePublicationDetails("127.0.0.1", 5000));
            var swapped = new PublicationComposite();
            swapped.Add(new TcpIpDevicePublicationDetails("127.0.0.1", 5000));
            swapped.Add(new PublicationString("A"));

            Assert.True(composite.SubscriptionMatches(publication));
            // The same elements in another order do not match.
            Assert.False(composite.SubscriptionMatches(swapped));
            // A single, non-composite publication does not match a composite.
            Assert.False(composite.SubscriptionMatches(new PublicationString("A")));
            // An empty composite matches nothing, even a two-element publication.
            Assert.False(new SubscriptionComposite().SubscriptionMatches(publication));

            var aggregat = new SubscriptionAggregat();
            // An empty aggregat matches nothing.
            Assert.False(aggregat.SubscriptionMatches(new PublicationString("B")));
            aggregat.Add(new SubscriptionString("A"));
            aggregat.Add(new SubscriptionString("B"));
            Assert.True(aggregat.SubscriptionMatches(new PublicationString("B")));
            Assert.False(aggregat.SubscriptionMatches(new PublicationString("C")));
        }

        [Fact]
        public void Composite_DoesNotMatchAShorterPublication()
        {
            var composite = new SubscriptionComposite();
            composite.Add(new SubscriptionString("A"));
            composite.Add(new SubscriptionString("B"));
            var publication = new PublicationComposite();
            publication.Add(new PublicationString("A"));

            Assert.False(composite.SubscriptionMatches(publication));
        }

        /// <summary>
        /// Publishes nothing, so only the tick counter shows whether the timer runs.
        /// </summary>
        sealed class IdlePublisher : PeriodicPublisher
        {
            public IdlePublisher() : base(new EventAggregator(), 10) { }
            public override void PublishMessage(out int numberOfMessages) => numberOfMessages = 0;
            public override void ConnectDevice() { }
            public override void DisconnectDevice() { }
        }

        [Fact]
        public void PeriodicPublisher_TicksAgainAfterReconnect()
        {
            var publisher = new IdlePublisher();
            publisher.Connect();
            publisher.Disconnect();
            // A tick still running during Disconnect may count once more.
            long ticks = publisher.GetPublisherTicks() + 1;
            publisher.Connect();
            // Polls for up to 100 x 20 ms = 2 s rather than waiting a fixed time.
            for (int i = 0; i < 100 && publisher.GetPublisherTicks() <= ticks; i++) System.Threading.Thread.Sleep(20);
            publisher.Disconnect();

            Assert.True(publisher.GetPublisherTicks() > ticks);
        }

        [Fact]
        public void BasicSubscriber_AllowsOneSubscription()
        {
            var subscriber = new BasicSubscriber();
            subscriber.SubscribeMessages<EventAggregatorMessage>(new EventAggregator(), m => { }, new SubscriptionString("A"));

            // The second subscription throws even with another message type and another
            // aggregator.
            Assert.Throws<NotSupportedException>(() => subscriber.SubscribeMessages<string>(new EventAggregator(), m => { }, new SubscriptionString("A")));
        }

        [Fact]
        public void BasicSubscriber_SubscribesAgainAfterUnsubscribing()
        {
            var aggregator = new EventAggregator();
            var received = new List<string>();
            var subscriber = new BasicSubscriber();
            subscriber.SubscribeMessages<string>(aggregator, received.Add, new SubscriptionString("A"));
            // Unsubscribing frees the one subscription slot.
            subscriber.UnsubscribeMessages<string>();
            subscriber.SubscribeMessages<string>(aggregator, received.Add, new SubscriptionString("A"));

            new Publisher(aggregator).PublishMessage("again");
            // A single "again": the first subscription no longer delivers.
            Assert.Equal(new[] { "again" }, received);
        }
    }
}
