/*
 * Describes where CAN frames go in a TDMS file: each frame destination ties a frame ID to a
 * channel group and holds signal-to-channel name pairs. Frames must be added before their signals,
 * because AddSignalDestination looks up an existing frame and throws otherwise. Nothing rejects
 * duplicates, so one frame ID may have several destinations.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MesSyStreaming.TestStandInterface
{
    public sealed class TdmsMapping
    {
        internal sealed class FrameDestination
        {
            public string ChannelGroupName { get; }
            public uint FrameID { get; }
            private readonly List<SignalDestination> signalDestinations = new List<SignalDestination>();

            public FrameDestination(string ChannelGroupName, uint FrameID)
            {
                this.ChannelGroupName = ChannelGroupName;
                this.FrameID = FrameID;
            }

            public void AddSignalDestination(string SignalName, string TdmsChannel)
            {
                signalDestinations.Add(new SignalDestination(SignalName, TdmsChannel));
            }

            /// <summary>
            /// First throws InvalidOperationException when no signal has this name; with duplicate
            /// names, the earliest one added wins.
            /// </summary>
            public string GetSignalDestination(string SignalName)
            {
                return signalDestinations.Where(x => x.SignalName == SignalName).First().TdmsChannel;
            }

            /// <summary>
            /// Names come back in the order they were added, duplicates included.
            /// </summary>
            public List<string> GetSAllSignalDestinationNames()
            {
                return signalDestinations.Select(x => x.SignalName).ToList();
            }
        }

        internal sealed class SignalDestination
        {
            public string SignalName { get; }
            public string TdmsChannel { get; }

            public SignalDestination(string SignalName, string TdmsChannel)
            {
                this.SignalName = SignalName;
                this.TdmsChannel = TdmsChannel;
            }
        }

        private readonly List<FrameDestination> frameDestinations = new List<FrameDestination>();

        public void AddFrameDestination(string ChannelGroupName, uint FrameID)
        {
            frameDestinations.Add(new FrameDestination(ChannelGroupName, FrameID));
        }

        /// <summary>
        /// GetFrameDestination returns only the first match. When a frame ID has several
        /// destinations, signals are added only to the earliest one, while
        /// GetMatchingFrameDestinations returns all of them.
        /// </summary>
        public void AddSignalDestination(uint FrameID, string SignalName, string TdmsChannel)
        {
            GetFrameDestination(FrameID).AddSignalDestination(SignalName, TdmsChannel);
        }

        internal bool ContainsFrameID(uint FrameID)
        {
            foreach (var destination in frameDestinations)
            {
                if (destination.FrameID == FrameID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Linear scan that throws a plain Exception naming the ID when it is absent, whereas
        /// ContainsFrameID returns false for the same input.
        /// </summary>
        internal FrameDestination GetFrameDestination(uint FrameID)
        {
            foreach (var destination in frameDestinations)
            {
                if (destination.FrameID == FrameID)
                {
                    return destination;
                }
            }
            throw new Exception("FrameID not found: " + FrameID);
        }

        /// <summary>
        /// Returns all destinations with this ID in insertion order, or an empty list when there
        /// are none.
        /// </summary>
        internal List<FrameDestination> GetMatchingFrameDestinations(uint FrameID)
        {
            return frameDestinations.Where(x => x.FrameID == FrameID).Select(x => x).ToList();
        }
    }
}
