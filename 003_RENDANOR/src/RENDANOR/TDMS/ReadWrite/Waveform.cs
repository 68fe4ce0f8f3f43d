using System.Collections.Generic;
using System.Linq;
using NationalInstruments;
using NationalInstruments.Tdms;

namespace RENDANOR.TDMS.ReadWrite
{
    /// <summary>
    /// Holds data for a waveform to be written to a TDMS file
    /// </summary>
    public struct Waveform
    {
        /// <summary>
        /// ChannelGroup name
        /// </summary>
        public string ChannelGroupName { get; }

        /// <summary>
        /// Channel name
        /// </summary>
        public string ChannelName { get; }

        /// <summary>
        /// data object
        /// </summary>
        public object Data { get; }

        /// <summary>
        /// Determines the type of data. This parameter is later used for sending the data to 
        /// the correct route in the library
        /// </summary>
        public TdmsSupportedDataTypes DataType { get; }


        /// <summary>
        /// Standard Constructor
        /// </summary>
        public Waveform(string ChannelGroupName, string ChannelName, object Data, TdmsSupportedDataTypes DataType)
        {
            // Data is stored as a plain object; the caller has to keep its element type consistent
            // with DataType.
            this.ChannelGroupName = ChannelGroupName;
            this.ChannelName = ChannelName;
            this.Data = Data;
            this.DataType = DataType;
        }

        /// <summary>
        /// Returns a list of distinct ChannelGroup names found in the given Waveform List
        /// </summary>
        public static List<string> GetDistinctChannelGroupNames(List<Waveform> waveforms)
        {
            // Distinct keeps first-seen order; an empty list gives an empty result.
            return waveforms.Select(item => item.ChannelGroupName).Distinct().ToList();
        }


        /// <summary>
        /// Generates a list of waveforms found in the given Waveform list, matching the given ChannelGroup name
        /// </summary>
        public static List<Waveform> GetWaveformsMatchingChannelGroup(List<Waveform> waveforms, string ChannelGroupName)
        {
            // Name comparison is ordinal and case-sensitive.
            return waveforms.Where(item => item.ChannelGroupName == ChannelGroupName).ToList();
        }
    }
}
