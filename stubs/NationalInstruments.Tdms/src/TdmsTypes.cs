// Stand-in for NI Measurement Studio TDMS (NationalInstruments.Tdms): enums, options and the
// property type that the callers use. Data type values are the TDMS file format's type codes.
using System;

namespace NationalInstruments.Tdms
{
    public enum TdmsDataType
    {
        I8 = 1,
        I16 = 2,
        I32 = 3,
        I64 = 4,
        U8 = 5,
        U16 = 6,
        U32 = 7,
        U64 = 8,
        SingleFloat = 9,
        DoubleFloat = 10,
        String = 0x20,
        Boolean = 0x21,
        Timestamp = 0x44
    }

    public enum TdmsPropertyDataType
    {
        I8 = 1,
        I16 = 2,
        I32 = 3,
        I64 = 4,
        U8 = 5,
        U16 = 6,
        U32 = 7,
        U64 = 8,
        SingleFloat = 9,
        DoubleFloat = 10,
        String = 0x20,
        Boolean = 0x21,
        Timestamp = 0x44
    }

    public enum TdmsFileAccess
    {
        ReadWrite,
        Read
    }

    /// <summary>
    /// Internal is the TDMS 2.0 segment layout (version 4713) this replacement writes.
    /// </summary>
    public enum TdmsFileFormat
    {
        Internal
    }

    /// <summary>
    /// Main: the waveform data goes to the main file.
    /// </summary>
    public enum TdmsSaveFile
    {
        Main
    }

    /// <summary>
    /// Linear: the waveform's timing is stored as wf_* channel properties.
    /// </summary>
    public enum TdmsWaveformTimingType
    {
        Linear
    }

    /// <summary>
    /// How a group lays out time and sample channels.
    /// </summary>
    public enum TdmsWaveformLayout
    {
        NoTimeChannel = 0,
        SingleTimeChannel = 1,
        PairedTimeAndSampleChannels = 2
    }

    public class TdmsFileOptions
    {
        public TdmsFileAccess Access { get; set; } = TdmsFileAccess.ReadWrite;
        public TdmsFileFormat FileFormat { get; set; } = TdmsFileFormat.Internal;
        /// <summary>True: every data append goes to disk at once.</summary>
        public bool BufferingDisabled { get; set; }
        /// <summary>True: a .tdms_index file with the segments' metadata is written beside the file.</summary>
        public bool CreateIndexFile { get; set; }
    }

    public class TdmsAnalogWaveformWriteOptions
    {
        public TdmsAnalogWaveformWriteOptions(TdmsSaveFile saveFile, bool writeScaledData, string timingAxisName, TdmsWaveformTimingType timingType)
        {
            SaveFile = saveFile;
            WriteScaledData = writeScaledData;
            TimingAxisName = timingAxisName;
            TimingType = timingType;
        }

        public TdmsSaveFile SaveFile { get; }
        /// <summary>True: samples are written scaled (as the channel's type), else raw.</summary>
        public bool WriteScaledData { get; }
        public string TimingAxisName { get; }
        public TdmsWaveformTimingType TimingType { get; }
    }

    /// <summary>
    /// A named, typed value of the file, a group or a channel. Timestamps are PrecisionDateTime.
    /// </summary>
    public class TdmsProperty
    {
        private readonly object value;

        public TdmsProperty(string name, TdmsPropertyDataType dataType, object value)
        {
            Name = name;
            DataType = dataType;
            this.value = value;
        }

        public string Name { get; }

        public TdmsPropertyDataType DataType { get; }

        public object GetValue()
        {
            return value;
        }
    }
}
