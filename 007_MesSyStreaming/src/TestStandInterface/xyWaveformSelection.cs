namespace MesSyStreaming.TestStandInterface
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// This is a container class used to initialize a Streaming instance to limit incoming messages to only those signals of interest.
    /// </summary>
    public class xyWaveformSelection
    {
        /// <summary>
        /// list containing one entry for each incoming Message to be watched for.
        /// </summary>
        internal List<SelectionDetails> SelectionList { get; } = new List<SelectionDetails>();

        /// <summary>
        /// Add a monitoring request for a message with a given <paramref name="FrameID"/>, monitoring <paramref name="SignalNames"/> within the message.
        /// </summary>
        /// <param name="FrameID">Desired Frame to be monitored</param>
        /// <param name="SignalNames">Array of desired signals within this frame.  Use an expression of the form "*" or "Signal*" if the entire frame, if you only want to wait for the start of this frame.
        /// NOTE:  Once you register for a frameID, ALL messages with that frameID will be sent.
        /// </param>
        public void Add(ulong FrameID, string[] SignalNames)
        {
            // Each call appends a new entry, so there is no merging of frame IDs. Adding the same
            // FrameID twice yields two selections. The SignalNames array is stored as given,
            // without a copy or a null check, so later edits by the caller show through.
            this.SelectionList.Add(new SelectionDetails(FrameID, SignalNames));
        }

        /// <summary>
        /// Immutable pair of one frame ID and its signal patterns. It is built only through Add and
        /// read by the streaming side through SelectionList.
        /// </summary>
        internal class SelectionDetails
        {
            // Message - The Identifier of the Desired Message to wait for.
            public ulong FrameID { get; }

            // Message - The SIgnal Name of the Desired Message to wait for
            public string[] SignalNames { get; }

            /// <summary>
            /// Neither argument is validated here. A null or empty SignalNames array is kept as it
            /// is.
            /// </summary>
            public SelectionDetails(ulong FrameID, string[] SignalNames)
            {
                this.FrameID = FrameID;
                this.SignalNames = SignalNames;
            }
        }
    }
}
