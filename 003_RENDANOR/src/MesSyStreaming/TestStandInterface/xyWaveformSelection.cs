/*
 * Collects CAN frame selections for GetCanWaves. Each entry pairs a frame ID with the signal names
 * to decode from that frame. Each name becomes one waveform.
 */
using System.Collections.Generic;

namespace MesSyStreaming.TestStandInterface
{
    public class xyWaveformSelection
    {
        internal List<SelectionDetails> SelectionList { get; } = new List<SelectionDetails>();

        public void Add(ulong FrameID, string[] SignalNames)
        {
            SelectionList.Add(new SelectionDetails(FrameID, SignalNames));
        }

        internal struct SelectionDetails
        {
            public ulong FrameID { get; }
            public string[] SignalNames { get; }


            public SelectionDetails(ulong FrameID, string[] SignalNames)
            {
                this.FrameID = FrameID;
                // The array is stored by reference, so later changes to it by the caller show up
                // here.
                this.SignalNames = SignalNames;
            }


        }
    }


}
