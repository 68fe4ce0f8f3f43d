/*
 * Static wrapper around one shared ExtAppSubscriberClient bound to a fixed pipe name, offering
 * connect, status and disconnect calls. TryToConnect takes parallel arrays with one entry per
 * streaming source. It sorts them together by IP address and groups consecutive equal addresses
 * into one subscribed device each, whose sources carry the microcontroller index, source number
 * and name. The resulting subscription details go to the client together with the stream
 * identifier.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RENDANOR.EventMessaging.GenericSubscriber;
using MesSyStreaming.TestStandInterface;

namespace MesSyStationPanel
{
    static class StationPanelClient
    {
        static ExtAppSubscriberClient extAppSubscriberClient = new ExtAppSubscriberClient("MesSy.StationPanel.Pipe");
        
        public static bool ConnectedToServer()
        {
            var connected = extAppSubscriberClient.ConnectedToServer();
            return connected;
        }

        public static bool TryToConnect(string StreamIdentifyer, string[] IpAddresses, int[] Ports, int[] MicrocontrollerIndexes, int[] ControllerSourcesToStream, string[] NamesOfStreamingSources)
        {
           var connected = extAppSubscriberClient.TryToConnect(StreamIdentifyer, getSubscriptionDetails(IpAddresses, Ports, MicrocontrollerIndexes, ControllerSourcesToStream, NamesOfStreamingSources));
           return connected;
        }

        public static void Disconnect()
        {
           extAppSubscriberClient.Disconnect();
        }

        /// <summary>
        /// Example: addresses [B, A, A] sort to [A, A, B] along with their companion entries. The
        /// inner loop collects both A entries as sources of one device, and the outer loop then
        /// starts a new device for B. All arrays must have equal length, and an empty address array
        /// throws at the first index read.
        /// </summary>
        private static MesSyCanLinSubscriptionDetails getSubscriptionDetails(string[] IpAddresses, int[] Ports, int[] MicrocontrollerIndexes, int[] ControllerSourcesToStream, string[] NameOfStreamingSource)
        {
            SortArraysAccordingToIpAddresses(IpAddresses, Ports, MicrocontrollerIndexes, ControllerSourcesToStream, NameOfStreamingSource);
            var subscribedDevices = new List<MesSyCanLinSubscriptionDetails.SubscribedDevice>();

            var subscribedDeviceFinished = true;
            var counter = 0;
            var tmpIpAddress = IpAddresses[counter];
            while (subscribedDeviceFinished)
            {
                var subscribedSources = new List<MesSyCanLinSubscriptionDetails.SubscribedSource>();
                while (IpAddresses[counter] == tmpIpAddress)
                {
                    var subscribedSource = new MesSyCanLinSubscriptionDetails.SubscribedSource(MicrocontrollerIndexes[counter], ControllerSourcesToStream[counter], NameOfStreamingSource[counter]);
                    subscribedSources.Add(subscribedSource);
                    counter++;
                    // This inner break stops indexing past the end; the outer check below then
                    // ends the device loop after the last group.
                    if (counter >= IpAddresses.Count()) break;
                }
                // The device's port is taken from the last entry of its group, at counter minus
                // one.
                subscribedDevices.Add(new MesSyCanLinSubscriptionDetails.SubscribedDevice(IpAddresses[counter-1], Ports[counter-1], subscribedSources));

                if (counter >= IpAddresses.Count()) break;
                tmpIpAddress = IpAddresses[counter];
            }

            return new MesSyCanLinSubscriptionDetails(subscribedDevices);
        }

        /// <summary>
        /// Each companion array is sorted against a fresh copy of the unsorted addresses, so every
        /// sort sees the same key order and the arrays are permuted in step. Only the last call
        /// sorts the addresses themselves, and the caller's arrays are reordered in place.
        /// </summary>
        private static void SortArraysAccordingToIpAddresses(string[] IpAddresses, int[] Ports, int[] MicrocontrollerIndexes, int[] ControllerSourcesToStream, string[] NameOfStreamingSource)
        {
            Array.Sort(IpAddresses.ToArray(), Ports);
            Array.Sort(IpAddresses.ToArray(), MicrocontrollerIndexes);
            Array.Sort(IpAddresses.ToArray(), ControllerSourcesToStream);
            Array.Sort(IpAddresses, NameOfStreamingSource);
        }

    }
}
