/*
 * Connects a station panel to a streaming server through one shared client on a named pipe.
 * TryToConnect turns five parallel arrays, one entry per streamed source, into subscription
 * details. It sorts the arrays by IP address, and each run of equal addresses becomes one device
 * holding its sources. ConnectedToServer and Disconnect act on that same client.
 */
using RENDANOR.EventMessaging.GenericSubscriber;
using MesSyStreaming.TestStandInterface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MesSyStationPanel
{
    static class StationPanelClient
    {
        static ExtAppSubscriberClient extAppSubscriberClient = new ExtAppSubscriberClient("MesSy.StationPanel.Pipe");

        public static bool ConnectedToServer()
        {
            return extAppSubscriberClient.ConnectedToServer();
        }

        public static bool TryToConnect(string StreamIdentifyer, string[] IpAddresses, int[] Ports, int[] MicrocontrollerIndexes, int[] ControllerSourcesToStream, string[] NamesOfStreamingSources)
        {
            return extAppSubscriberClient.TryToConnect(StreamIdentifyer, getSubscriptionDetails(IpAddresses, Ports, MicrocontrollerIndexes, ControllerSourcesToStream, NamesOfStreamingSources));
        }

        public static void Disconnect()
        {
            extAppSubscriberClient.Disconnect();
        }

        #region Helper

        private static MesSyCanLinSubscriptionDetails getSubscriptionDetails(string[] IpAddresses, int[] Ports, int[] MicrocontrollerIndexes, int[] ControllerSourcesToStream, string[] NameOfStreamingSource)
        {
            // Sorting puts equal addresses next to each other, which the run-based loop below
            // relies on. The caller's arrays come back reordered in place.
            SortArraysAccordingToIpAddresses(IpAddresses, Ports, MicrocontrollerIndexes, ControllerSourcesToStream, NameOfStreamingSource);

            List<MesSyCanLinSubscriptionDetails.SubscribedDevice> subscribedDevices = new List<MesSyCanLinSubscriptionDetails.SubscribedDevice>();

            bool exit = true;
            int i = 0;
            // An empty IpAddresses array throws here, since index 0 is read before any length
            // check.
            string temp = IpAddresses[i];
            while (exit == true)
            {
                List<MesSyCanLinSubscriptionDetails.SubscribedSource> subscribedSources = new List<MesSyCanLinSubscriptionDetails.SubscribedSource>();
                // Collects one run of equal addresses. For example, sorted addresses [A, B, B]
                // give device A with one source, then device B with two.
                while (IpAddresses[i] == temp)
                {
                    MesSyCanLinSubscriptionDetails.SubscribedSource subscribedSource = new MesSyCanLinSubscriptionDetails.SubscribedSource(MicrocontrollerIndexes[i], ControllerSourcesToStream[i], NameOfStreamingSource[i]);
                    subscribedSources.Add(subscribedSource);
                    i = i + 1;
                    if (i >= IpAddresses.Count())
                    {
                        break;
                    }
                }

                // i - 1 is the last entry of the run, so each device takes its port from that
                // entry.
                MesSyCanLinSubscriptionDetails.SubscribedDevice subscribedDevice = new MesSyCanLinSubscriptionDetails.SubscribedDevice(IpAddresses[i - 1], Ports[i - 1], subscribedSources);
                subscribedDevices.Add(subscribedDevice);
                if (i >= IpAddresses.Count())
                {
                    break;
                }
                temp = IpAddresses[i];
            }

            return new MesSyCanLinSubscriptionDetails(subscribedDevices);
        }

        private static void SortArraysAccordingToIpAddresses(string[] IpAddresses, int[] Ports, int[] MicrocontrollerIndexes, int[] ControllerSourcesToStream, string[] NameOfStreamingSource)
        {
            // Each of the first three sorts orders one array by a fresh copy of the still unsorted
            // addresses. IpAddresses itself is sorted only by the last call.
            Array.Sort(IpAddresses.ToArray(), Ports);
            Array.Sort(IpAddresses.ToArray(), MicrocontrollerIndexes);
            Array.Sort(IpAddresses.ToArray(), ControllerSourcesToStream);
            Array.Sort(IpAddresses, NameOfStreamingSource);
        }
        #endregion
    }
}
