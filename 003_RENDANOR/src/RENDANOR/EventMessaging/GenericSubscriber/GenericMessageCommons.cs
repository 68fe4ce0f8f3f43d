/*
 * Formats DateTime values as strings in one of four styles chosen by TimeConversionFormat, and
 * renders byte arrays as hex. The LabVIEW styles count the timestamp's ticks from 1 January 1904
 * UTC instead of year 1, then show the result in local time.
 */
using System;
using System.Globalization;
using System.Text;

#nullable disable
namespace RENDANOR.EventMessaging.GenericSubscriber
{
  public static class GenericMessageCommons
  {
    public static string GetTimestampString(
      DateTime timeStamp,
      GenericMessageCommons.TimeConversionFormat timeconversionFormat)
    {
      switch (timeconversionFormat)
      {
        case GenericMessageCommons.TimeConversionFormat.FractionalSeconds:
          return GenericMessageCommons.TimestampConversion_FractionalSeconds(timeStamp);
        case GenericMessageCommons.TimeConversionFormat.TickCounter:
          return GenericMessageCommons.TimestampConversion_Tickcounter(timeStamp);
        case GenericMessageCommons.TimeConversionFormat.LabviewLongTime:
          return GenericMessageCommons.TimestampConversion_LabviewLongTime(timeStamp);
        case GenericMessageCommons.TimeConversionFormat.LabviewDateTime:
          return GenericMessageCommons.TimestampConversion_LabviewDateTime(timeStamp);
        default:
          // Any value outside the four enum members ends here.
          throw new InvalidCastException();
      }
    }

    /// <summary>
    /// Ticks are 100 ns, so 12345678 ticks give 1.2345678 s. The next method prints this as 1.2346,
    /// with a dot as the decimal separator.
    /// </summary>
    public static double GetFractionalTimestamp(DateTime timeStamp) => timeStamp.Ticks / 10000000.0;

    public static string TimestampConversion_FractionalSeconds(DateTime timeStamp)
    {
      double fractionalTimestamp = GenericMessageCommons.GetFractionalTimestamp(timeStamp);
      CultureInfo provider = CultureInfo.CreateSpecificCulture("en-US");
      return fractionalTimestamp.ToString("F4", provider);
    }

    /// <summary>
    /// Dividing by 10 yields microseconds: 12345678 ticks give 1234567.
    /// </summary>
    public static string TimestampConversion_Tickcounter(DateTime timeStamp) => (timeStamp.Ticks / 10L).ToString();

    /// <summary>
    /// string.Format with no placeholders returns the pattern unchanged, so the date is formatted
    /// with the current culture.
    /// </summary>
    public static string TimestampConversion_LabviewDateTime(DateTime timeStamp) => GenericMessageCommons.GetLabviewTimestamp(timeStamp).ToString(string.Format("dd.MM.yyyy HH:mm:ss.ffff", CultureInfo.CurrentCulture));

    private static DateTime GetLabviewTimestamp(DateTime timeStamp)
    {
      DateTime labviewEpoch = new DateTime(1904, 1, 1, 0, 0, 0, DateTimeKind.Utc);
      DateTime universalTime = labviewEpoch.AddTicks(timeStamp.Ticks);
      return universalTime.ToLocalTime();
    }

    public static string TimestampConversion_LabviewLongTime(DateTime timeStamp) => GenericMessageCommons.GetLabviewTimestamp(timeStamp).ToString(string.Format("HH:mm:ss.ffff", CultureInfo.CurrentCulture));

    public static string ByteArrayToHexString(byte[] arr)
    {
      StringBuilder stringBuilder = new StringBuilder();
      foreach (byte b in arr)
      {
        // Each byte becomes two uppercase hex digits plus a space, so {0x0A, 0xFF} gives "0A FF "
        // with a trailing space. An empty array gives an empty string.
        stringBuilder.Append(b.ToString("X2"));
        stringBuilder.Append(" ");
      }
      return stringBuilder.ToString();
    }

    public delegate string TimestampConverstion(DateTime timeStamp);

    public enum TimeConversionFormat
    {
      FractionalSeconds,
      TickCounter,
      LabviewDateTime,
      LabviewLongTime,
    }
  }
}
