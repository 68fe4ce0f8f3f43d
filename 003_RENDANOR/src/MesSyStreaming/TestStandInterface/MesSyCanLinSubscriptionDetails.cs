/*
 * Describes a CAN/LIN subscription as a list of devices, each with an IP address, a port and the
 * controller sources to stream. It decides whether a publication belongs to it by matching address
 * and port.
 */
using RENDANOR.EventMessaging;
using RENDANOR.EventMessaging.GenericSubscriber;
using RENDANOR.TDMS;
using System.Collections.Generic;
using System.Linq;

namespace MesSyStreaming.TestStandInterface
{
    public class MesSyCanLinSubscriptionDetails : ISubscription
    {
        public List<SubscribedDevice> SubscribedDevices { get; }

        /// <summary>
        /// The properties are get-only, so an instance built by this constructor, or by the nested
        /// parameterless constructors, keeps its lists and strings null.
        /// </summary>
        public MesSyCanLinSubscriptionDetails()
        {
        }

        public MesSyCanLinSubscriptionDetails(List<SubscribedDevice> SubscribedDevices)
        {
            this.SubscribedDevices = SubscribedDevices;
        }



        /// <summary>
        /// Only TcpIpDevicePublicationDetails can match; any other details type returns false. A
        /// match needs one subscribed device with the same IpAddress and the same Port. Sources are
        /// not compared.
        /// </summary>
        public bool SubscriptionMatches(IPublicationDetails publicationDetails)
        {
            TcpIpDevicePublicationDetails pub = publicationDetails as TcpIpDevicePublicationDetails;
            if (pub == null) return false;
            return this.SubscribedDevices.Any(x => x.IpAddress == pub.IpAddress && x.Port == pub.Port);


        }


        public class SubscribedDevice
        {
            public string IpAddress { get; }
            public int Port { get; }
            public List<SubscribedSource> SubscribedSources { get; }

            public SubscribedDevice()
            {
            }

            public SubscribedDevice(string IpAddress, int Port, List<SubscribedSource> SubscribedSources)
            {
                this.IpAddress = IpAddress;
                this.Port = Port;
                this.SubscribedSources = SubscribedSources;
            }

        }


        public class SubscribedSource
        {
            public int MicrocontrollerIndex { get; }
            public int ControllerSourceToStream { get; }
            public string NameOfStreamingSource { get; }

            public SubscribedSource()
            {
            }

            public SubscribedSource(int MicrocontrollerIndex, int ControllerSourceToStream, string NameOfStreamingSource)
            {
                this.MicrocontrollerIndex = MicrocontrollerIndex;
                this.ControllerSourceToStream = ControllerSourceToStream;
                this.NameOfStreamingSource = NameOfStreamingSource;
            }
        }


    }
}
