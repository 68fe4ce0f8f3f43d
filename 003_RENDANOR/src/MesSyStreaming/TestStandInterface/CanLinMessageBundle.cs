/*
 * Collects the CAN/LIN traffic of one device. Each Add decodes a raw byte block into generic
 * messages, tags each with the microcontroller index and controller source, and also keeps the raw
 * block. A message matches a subscription when a subscribed device has the bundle's publication IP
 * address and one of its sources has the same index and controller source. The matching feeds both
 * filtering and the three ASCII conversions: DBC, default and raw debug. Clone swaps in a filtered
 * message list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RENDANOR.EventMessaging;
using RENDANOR.EventMessaging.GenericSubscriber;
using MyReadabilityExtensions;

namespace MesSyStreaming.TestStandInterface
{
    internal sealed class CanLinMessageBundle : RENDANOR.EventMessaging.EventAggregatorMessage,
        IMessyAsciiConvertable
    {

        #region Variables

        /// <summary>
        /// Decoded messages, possibly several per Add. The count methods and all subscription
        /// filtering work on this list.
        /// </summary>
        public readonly List<SingleCanLinMessage> CanLinMessages = new List<SingleCanLinMessage>();
        /// <summary>
        /// One entry per Add call holding the undecoded bytes. Only ConvertToDebugAscii reads it.
        /// </summary>
        readonly List<RawbyteMessage> rawbyteMessages = new List<RawbyteMessage>();

        #endregion

        #region Construction / Destruction

        public CanLinMessageBundle(TcpIpDevicePublicationDetails publicationDetails)
        {
            this.publicationDetails = publicationDetails;
        }
         
        /// <summary>
        /// Takes the lists and publication details as given, without copying them.
        /// </summary>
        CanLinMessageBundle(List<SingleCanLinMessage> canLinMessages, IPublicationDetails publicationDetails, List<RawbyteMessage> rawbyteMessages)
        {
            this.CanLinMessages = canLinMessages;
            this.publicationDetails = publicationDetails;
            this.rawbyteMessages = rawbyteMessages;
        }

        /// <summary>
        /// The clone gets the given message list but shares this bundle's raw-byte list object. Its
        /// debug output therefore still shows every raw block, even when the message list was
        /// filtered.
        /// </summary>
        public CanLinMessageBundle Clone(List<SingleCanLinMessage> canLinMessages)
        {
            return new CanLinMessageBundle(canLinMessages, this.publicationDetails, rawbyteMessages);
        }

        #endregion

        #region Adding / Access

        /// <summary>
        /// Every message decoded from one block gets the same index and source pair. The block
        /// itself is then stored once, so three decoded frames give three messages and one raw
        /// entry.
        /// </summary>
        public void Add(List<byte> message, int MicrocontrollerIndex, int ControllerSource)
        {

            foreach (GenericMessage e in MesSyCanLinMessageSupport.GetGenericMessages(message)) {
                CanLinMessages.Add(new SingleCanLinMessage(e, MicrocontrollerIndex, ControllerSource));
            }
            rawbyteMessages.Add(new RawbyteMessage(message, MicrocontrollerIndex, ControllerSource));
        }


        /// <summary>
        /// Counts decoded messages, not raw blocks.
        /// </summary>
        public int Count()
        {
            return CanLinMessages.Count();
        }

        public bool NotEmpty()
        {
            return CanLinMessages.Count() > 0;
        }


        #endregion

        #region IAsciiConvertable
        /// <summary>
        /// Frames found in the xnet file are written in DBC form, but only when a subscribed source
        /// matches. Otherwise they are dropped. Frames not in the file fall back to the default
        /// form, which also emits nothing without a match.
        /// </summary>
        public byte[] ConvertToDbcAscii(XnetFile xnetFile, ISubscription subscription, GenericMessageCommons.TimeConversionFormat timestampFormat)
        {
            List<byte> ret = new List<byte>();
            foreach (SingleCanLinMessage msg in this.CanLinMessages) {
                GenericMessage actMessage = msg.InternalMessage;
                if (xnetFile.ContainsFrame(actMessage.Id)) {
                    MesSyCanLinSubscriptionDetails.SubscribedSource source = GetSubscribedSource(msg, subscription as MesSyCanLinSubscriptionDetails);
                    if (source.IsNotNull()) {
                        ret.AddRange(MesSyCanLinMessageSupport.MessageToDbcAsciiBytes(actMessage, xnetFile, source.NameOfStreamingSource, timestampFormat));
                    }
                } else {
                    ret.AddRange(DefaultAsciiConversion(subscription, msg, timestampFormat));
                }
            }
            return ret.ToArray();
        }

        /// <summary>
        /// Returns an empty array when no subscribed source matches, so a concatenating caller
        /// simply skips the message.
        /// </summary>
        byte[] DefaultAsciiConversion(ISubscription subscription, SingleCanLinMessage msg, GenericMessageCommons.TimeConversionFormat timestampFormat)
        {
            MesSyCanLinSubscriptionDetails.SubscribedSource source = GetSubscribedSource(msg, subscription as MesSyCanLinSubscriptionDetails);
            if (source.IsNotNull()) {
                return msg.InternalMessage.ConvertMessageToByteArray(msg.InternalMessage.GetTimestampString(timestampFormat), source.NameOfStreamingSource);
            }
            return new byte[0];
        }

        public byte[] ConvertToDefaultAscii(ISubscription subscription, GenericMessageCommons.TimeConversionFormat timestampFormat)
        {
            List<byte> ret = new List<byte>();
            foreach (SingleCanLinMessage msg in this.CanLinMessages) {
                ret.AddRange(DefaultAsciiConversion(subscription, msg, timestampFormat));
            }
            return ret.ToArray();
        }

        /// <summary>
        /// Works from the raw blocks, not the decoded messages, so no subscription filter applies.
        /// </summary>
        public byte[] ConvertToDebugAscii()
        {
            List<byte> ret = new List<byte>();
            foreach (RawbyteMessage msg in this.rawbyteMessages) {
                ret.AddRange(MesSyCanLinMessageSupport.RawbytesToTextBytes(msg.MessageBytes));
            }
            return ret.ToArray();
        }

        /// <summary>
        /// Walks devices and their sources in list order and returns the first source whose index
        /// and controller source equal the message's, on a device with this bundle's IP. It returns
        /// null when none matches.
        /// </summary>
        MesSyCanLinSubscriptionDetails.SubscribedSource GetSubscribedSource(SingleCanLinMessage message, MesSyCanLinSubscriptionDetails SubscriptionDetails)
        {
            foreach (MesSyCanLinSubscriptionDetails.SubscribedDevice device in SubscriptionDetails.SubscribedDevices) {
                // The publication details are cast to the TCP/IP type to read the address.
                if (device.IpAddress == (this.publicationDetails as TcpIpDevicePublicationDetails).IpAddress) {
                    foreach (MesSyCanLinSubscriptionDetails.SubscribedSource source in device.SubscribedSources) {
                        if (SourceMatches(message, source)) {
                            return source;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same device-IP and source test as GetSubscribedSource, reduced to a yes/no
        /// answer.
        /// </summary>
        bool SubscriptionMatches(SingleCanLinMessage message, MesSyCanLinSubscriptionDetails subscriptionDetails)
        {
            return subscriptionDetails.SubscribedDevices.Where(x => AnySourceMatches(message, x) && x.IpAddress == (this.publicationDetails as TcpIpDevicePublicationDetails).IpAddress).Any();
        }

        bool AnySourceMatches(SingleCanLinMessage message, MesSyCanLinSubscriptionDetails.SubscribedDevice device)
        {
            return device.SubscribedSources.Where(x => SourceMatches(message, x)).Any();
        }

        bool SourceMatches(SingleCanLinMessage message, MesSyCanLinSubscriptionDetails.SubscribedSource source)
        {
            return (source.MicrocontrollerIndex == message.MicrocontrollerIndex && source.ControllerSourceToStream == message.ControllerSource);
        }


        /// <summary>
        /// Keeps the order of CanLinMessages. The result is a new list, suitable for passing to
        /// Clone.
        /// </summary>
        public List<SingleCanLinMessage> GetMessagesWithSubscriptionMatch(MesSyCanLinSubscriptionDetails SubscriptionDetails)
        {
            return CanLinMessages.Where(x => this.SubscriptionMatches(x, SubscriptionDetails)).ToList();
        }

        #endregion

        internal struct SingleCanLinMessage
        {
            public int MicrocontrollerIndex { get; }
            public int ControllerSource { get; }
            public GenericMessage InternalMessage { get; }
            public SingleCanLinMessage(GenericMessage message, int MicrocontrollerIndex, int ControllerSource)
            {
                InternalMessage = message;
                this.MicrocontrollerIndex = MicrocontrollerIndex;
                this.ControllerSource = ControllerSource;
            }
        }

        struct RawbyteMessage
        {
            public List<byte> MessageBytes { get; }
            public int MicrocontrollerIndex { get; }
            public int ControllerSource { get; }
            public RawbyteMessage(List<byte> MessageBytes, int MicrocontrollerIndex, int ControllerSource)
            {
                this.MessageBytes = MessageBytes;
                this.MicrocontrollerIndex = MicrocontrollerIndex;
                this.ControllerSource = ControllerSource;
            }
        }

    }
}
