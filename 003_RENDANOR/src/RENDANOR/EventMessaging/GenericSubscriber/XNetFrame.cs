/*
 * Describes one frame as a plain data object holding its identifier, payload length, timing
 * values, default payload and the signals it carries, with helpers to add a signal and to look one
 * up by short name. XmlSerializer can write and read the type because it has public settable
 * properties and a parameterless constructor, and XnetSerializer relies on this.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;


namespace RENDANOR.EventMessaging.GenericSubscriber {
    public class XnetFrame {
        public List<XnetSignal> Signals { get; set; }
        public string Comment { get; set; }
        public int ConfigStatus { get; set; }
        public Byte[] DefaultPayload { get; set; }
        public UInt32 ID { get; set; }
        public string NameShort { get; set; }
        public UInt32 PayLength { get; set; }
        public bool CanIdExtended { get; set; }
        public UInt32 CanTimingType { get; set; }
        public double CanTxTime { get; set; }

        public XnetFrame() { }
        public XnetFrame(List<XnetSignal> Signals, string NameShort, string Comment, int ConfigStatus, byte[] DefaultPayload, uint ID, uint PayLength, bool CanIdExtended, uint CanTimingType, double CanTxTime)
        {
            this.Signals = Signals;
            this.NameShort = NameShort;
            this.Comment = Comment;
            this.ConfigStatus = ConfigStatus;
            this.DefaultPayload = DefaultPayload;
            this.ID = ID;
            this.PayLength = PayLength;
            this.CanIdExtended = CanIdExtended;
            this.CanTimingType = CanTimingType;
            this.CanTxTime = CanTxTime;
        }

        /// <summary>
        /// Signals must be assigned before this is called, because the parameterless constructor
        /// leaves it null.
        /// </summary>
        public void AddSignal(XnetSignal signal) {
            Signals.Add(signal);
        }

        public XnetSignal GetSignalByName(string SignalName) {
            // Returns the first signal whose NameShort matches exactly, case included. If no
            // signal matches, First throws InvalidOperationException rather than returning null.
            return Signals.First(s => s.NameShort == SignalName);
        }

    }
}
