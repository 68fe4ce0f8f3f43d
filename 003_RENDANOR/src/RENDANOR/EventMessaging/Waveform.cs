/*
 * Public wrapper around the TDMS ReadWrite Waveform. The constructor builds the inner object, and
 * the properties read through to it. ToInternal hands the inner objects to TDMS code inside the
 * assembly. The static helpers group waveforms by channel group name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TdmsSupportedDataTypes = RENDANOR.TDMS.ReadWrite.TdmsSupportedDataTypes;

namespace RENDANOR.EventMessaging
{
    public class Waveform
  {
    internal RENDANOR.TDMS.ReadWrite.Waveform wave { get; }

    public string ChannelGroupName => this.wave.ChannelGroupName;

    public string ChannelName => this.wave.ChannelName;

    public object Data => this.wave.Data;

    public Waveform(
      string ChannelGroupName,
      string ChannelName,
      object Data,
      TdmsSupportedDataTypes DataType)
    {
      this.wave = new RENDANOR.TDMS.ReadWrite.Waveform(ChannelGroupName, ChannelName, Data, (RENDANOR.TDMS.ReadWrite.TdmsSupportedDataTypes) DataType);
    }

    internal RENDANOR.TDMS.ReadWrite.Waveform ToInternal() => this.wave;

    internal static List<RENDANOR.TDMS.ReadWrite.Waveform> ToInternal(List<Waveform> waveforms)
    {
      List<RENDANOR.TDMS.ReadWrite.Waveform> internalWaveforms = new List<RENDANOR.TDMS.ReadWrite.Waveform>();
      foreach (Waveform waveform in waveforms)
        internalWaveforms.Add(waveform.ToInternal());
      return internalWaveforms;
    }

    /// <summary>
    /// Distinct uses default string equality, so names that differ only in case count as separate
    /// groups. A null list throws.
    /// </summary>
    public static List<string> GetDistinctChannelGroupNames(List<Waveform> waveforms) => waveforms.Select(item => item.ChannelGroupName).Distinct().ToList();

    public static List<Waveform> GetWaveformsMatchingChannelGroup(
      List<Waveform> waveforms,
      string ChannelGroupName)
    {
      // The comparison is case-sensitive and ordinal; no match gives an empty list.
      return waveforms.Where(item => item.ChannelGroupName == ChannelGroupName).ToList();
    }
  }
}
