/*
 * Describes a CAN/LIN subscription as a list of TCP devices, each with the microcontroller sources
 * it streams, and decides which publications reach it. A publication matches when it carries
 * TcpIpDevicePublicationDetails whose IP and port equal those of a listed device. This is the kind
 * of detail MesSyCanLinPublisherAutom attaches to each bundle.
 */
using RENDANOR.EventMessaging;
using RENDANOR.EventMessaging.GenericSubscriber;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace MesSyStreaming.TestStandInterface
{
    public class MesSyCanLinSubscriptionDetails : ISubscription
    {
        /// <summary>
        /// Leaves SubscribedDevices null, because the get-only property can only be set by the
        /// other constructor.
        /// </summary>
        public MesSyCanLinSubscriptionDetails()
        {
        }

        public List<SubscribedDevice> SubscribedDevices { get; }

        public MesSyCanLinSubscriptionDetails(List<SubscribedDevice> SubscribedDevices)
        {
            this.SubscribedDevices = SubscribedDevices;
        }

        public bool SubscriptionMatches(IPublicationDetails publicationDetails)
        {
            TcpIpDevicePublicationDetails pub = publicationDetails as TcpIpDevicePublicationDetails;
            // Any other publication-details type, or null, gives false; the IP comparison is an
            // exact string match.
            return pub != null && SubscribedDevices.Any(x => x.IpAddress == pub.IpAddress && x.Port == pub.Port);
        }

        public class SubscribedDevice
        {
            /// <summary>
            /// Like the outer class, the parameterless constructors leave every property at its
            /// default value.
            /// </summary>
            public SubscribedDevice()
            {
            }

            public string IpAddress { get; }

            public int Port { get; }

            public List<SubscribedSource> SubscribedSources { get; }

            public SubscribedDevice(string IpAddress, int Port, List<SubscribedSource> SubscribedSources)
            {
                this.IpAddress = IpAddress;
                this.Port = Port;
                this.SubscribedSources = SubscribedSources;
            }
        }

        public class SubscribedSource
        {
            public SubscribedSource()
            {
            }

            public int MicrocontrollerIndex { get; }

            public int ControllerSourceToStream { get; }

            public string NameOfStreamingSource { get; }

            public SubscribedSource(int MicrocontrollerIndex, int ControllerSourceToStream, string NameOfStreamingSource)
            {
                this.MicrocontrollerIndex = MicrocontrollerIndex;
                this.ControllerSourceToStream = ControllerSourceToStream;
                this.NameOfStreamingSource = NameOfStreamingSource;
            }
        }
    }
}
