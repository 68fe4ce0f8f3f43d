/*
 * Holds one channel's data for a bulk append: the target group and channel names, the raw array
 * kept as object, and a type tag telling the writer how to read it. The static helpers split a
 * list of waveforms by group name.
 */
using System.Collections.Generic;
using System.Linq;

namespace RENDANOR.TDMS.ReadWrite
{
    public class Waveform
    {
        public string ChannelGroupName { get; }
        public string ChannelName { get; }
        public object Data { get; }
        public TdmsSupportedDataTypes DataType { get; }

        public Waveform(string ChannelGroupName, string ChannelName, object Data,
       TdmsSupportedDataTypes DataType)
        {
            this.ChannelGroupName = ChannelGroupName;
            this.ChannelName = ChannelName;
            this.Data = Data;
            this.DataType = DataType;
        }

        /// <summary>
        /// Names compare by exact, case-sensitive string equality, so MyGroup and mygroup count as
        /// two groups; GetWaveformsMatchingChannelGroup uses the same match.
        /// </summary>
        public static List<string> GetDistinctChannelGroupNames(List<Waveform>
       waveforms) => waveforms.Select<Waveform, string>((System.Func<Waveform,
       string>) (item => item.ChannelGroupName)).Distinct<string>().ToList<string>();

        public static List<Waveform> GetWaveformsMatchingChannelGroup(List<Waveform>
       waveforms, string ChannelGroupName) => waveforms.Where<Waveform>
       ((System.Func<Waveform, bool>) (item => item.ChannelGroupName ==
       ChannelGroupName)).ToList<Waveform>();
    }
}
