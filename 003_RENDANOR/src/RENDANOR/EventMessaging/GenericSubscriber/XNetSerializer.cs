/*
 * Builds collections of frames and signals and writes a frame list to XML or reads one back.
 * XnetSignalList and XnetFrameList each wrap a private list. The caller fills it through AddSignal
 * or AddFrame, passing either a ready object or the field values, and then fetches it with
 * GetList. XnetSerializer turns a List<XnetFrame>, given directly or taken from an XnetFile, into
 * an XML file and back. Signals travel inside each frame's Signals list. XnetSignal holds the
 * per-signal fields.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

namespace RENDANOR.EventMessaging.GenericSubscriber
{
    public class XnetFrameList
    {
        private List<XnetFrame> xnetFrames = new List<XnetFrame>();

        /// <summary>
        /// The object is stored by reference, so later changes to it show up in the list.
        /// </summary>
        public void AddFrame(XnetFrame xnetSignal) {
            xnetFrames.Add(xnetSignal);
        }

        public void AddFrame(List<XnetSignal> Signals, string NameShort, string Comment, int ConfigStatus, byte[] DefaultPayload, uint ID, uint PayLength, bool CanIdExtended, uint CanTimingType, double CanTxTime) {
            xnetFrames.Add(new XnetFrame(Signals, NameShort, Comment, ConfigStatus, DefaultPayload, ID, PayLength, CanIdExtended, CanTimingType, CanTxTime));
        }

        /// <summary>
        /// Returns the internal list itself, so any item the caller adds or removes changes this
        /// object's contents.
        /// </summary>
        public List<XnetFrame> GetList() {
            return xnetFrames;
        }


    }

    public class XnetSignalList
    {
        private List<XnetSignal> xnetSignals = new List<XnetSignal>();

        public void AddSignal(XnetSignal xnetSignal)
        {
            xnetSignals.Add(xnetSignal);
        }

        public void AddSignal(string NameShort, uint ByteOrder, string Comment, int ConfigStatus, uint DataType, double DefaultValue, double MaxValue, double MinValue, uint NumberOfBits, double ScalingFactor, double ScalingOffset, uint StartBit, string Unit)
        {
            xnetSignals.Add(new XnetSignal(NameShort, ByteOrder, Comment, ConfigStatus, DataType, DefaultValue, MaxValue, MinValue, NumberOfBits, ScalingFactor, ScalingOffset, StartBit, Unit));
        }

        public List<XnetSignal> GetList()
        {
            return xnetSignals;
        }


    }

    public static class XnetSerializer
    {

        public static void SerializeAsXml(List<XnetFrame> frames, string filename) {
            // The serializer type must match the one used in DeserializeFromXml, or files written
            // here cannot be read back.
            XmlSerializer writerXml = new XmlSerializer(typeof(List<XnetFrame>));
            // StreamWriter creates the file or overwrites an existing one. The using block closes
            // the file even if Serialize throws.
            using (TextWriter writerTxt = new StreamWriter(filename))
            {
                writerXml.Serialize(writerTxt, frames);
            }
        }

        public static void SerializeAsXml(XnetFile file, string filename)
        {
            // Only the frame list is written, so the XML has the same shape as the output of the
            // list overload.
            List<XnetFrame> frames = file.GetFrameList();
            XmlSerializer writerXml = new XmlSerializer(typeof(List<XnetFrame>));
            using (TextWriter writerTxt = new StreamWriter(filename))
            {
                writerXml.Serialize(writerTxt, frames);
            }
        }

        public static List<XnetFrame> DeserializeFromXml(string filename) {
            XmlSerializer reader = new XmlSerializer(typeof(List<XnetFrame>));
            using (TextReader txtReader = new StreamReader(filename))
            {
                // StreamReader throws if the file is missing. Deserialize throws
                // InvalidOperationException if the XML does not have the shape this type writes.
                var obj = reader.Deserialize(txtReader);
                return (List<XnetFrame>)obj;
            }
        }

        
    }

    public class XnetSignal
    {
        public string NameShort { get; set; }
        public uint ByteOrder { get; set; }
        public string Comment { get; set; }
        public int ConfigStatus { get; set; }
        public uint DataType { get; set; }
        public double DefaultValue { get; set; }
        public double MaxValue { get; set; }
        public double MinValue { get; set; }
        public uint NumberOfBits { get; set; }
        public double ScalingFactor { get; set; }
        public double ScalingOffset { get; set; }
        public uint StartBit { get; set; }
        public string Unit { get; set; }


        /// <summary>
        /// XmlSerializer needs this public parameterless constructor so it can create the object
        /// and then fill the properties one by one.
        /// </summary>
        public XnetSignal() { }
        public XnetSignal(string NameShort, uint ByteOrder, string Comment, int ConfigStatus, uint DataType, double DefaultValue, double MaxValue, double MinValue, uint NumberOfBits, double ScalingFactor, double ScalingOffset, uint StartBit, string Unit)
        {
            this.NameShort = NameShort;
            this.ByteOrder = ByteOrder;
            this.Comment = Comment;
            this.ConfigStatus = ConfigStatus;
            this.DataType = DataType;
            this.DefaultValue = DefaultValue;
            this.MaxValue = MaxValue;
            this.MinValue = MinValue;
            this.NumberOfBits = NumberOfBits;
            this.ScalingFactor = ScalingFactor;
            this.ScalingOffset = ScalingOffset;
            this.StartBit = StartBit;
            this.Unit = Unit;
        }
    }

}
