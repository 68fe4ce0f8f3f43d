/*
 * Builds an XnetFile from plain arguments. AddFrame creates the file on first use and appends a
 * frame with an empty signal list, and AddSignal attaches a signal to the frame with the given ID.
 */
using RENDANOR.EventMessaging.GenericSubscriber;
using System.Collections.Generic;
using MyReadabilityExtensions;

namespace MesSyStreaming.TestStandInterface
{
    public class XnetFileWrapper
    {
        public XnetFile File
        {
            get;
            private set;
        }

        public void AddFrame(string NameShort, string Comment, int ConfigStatus, byte[] DefaultPayload, uint ID, uint PayLength, bool CanIdExtended, uint CanTimingType, double CanTxTime)
        {
            if (File.IsNull())
            {
                File = new XnetFile();
            }
            this.File.AddFrame(new RENDANOR.EventMessaging.GenericSubscriber.XnetFrame(new List<RENDANOR.EventMessaging.GenericSubscriber.XnetSignal>(), NameShort, Comment, ConfigStatus, DefaultPayload, ID, PayLength, CanIdExtended, CanTimingType, CanTxTime));
        }

        public void AddSignal(uint FrameID, string NameShort, uint ByteOrder, string Comment, int ConfigStatus, uint DataType, double DefaultValue, double MaxValue, double MinValue, uint NumberOfBits, double ScalingFactor, double ScalingOffset, uint StartBit, string Unit)
        {
            // Only AddFrame creates File, so at least one frame must be added before any signal;
            // otherwise File is null here.
            this.File.AddSignal(FrameID, new XnetSignal(NameShort, ByteOrder, Comment, ConfigStatus, DataType, DefaultValue, MaxValue, MinValue, NumberOfBits, ScalingFactor, ScalingOffset, StartBit, Unit));
        }
    }
}
