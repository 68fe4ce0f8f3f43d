// Stand-in for the native Vector MDF4 library behind Vector.Mdf4LibDotNet: an absolute time as MDF 4 stores it
// in the HD block (nanoseconds since 1970-01-01, time-zone and daylight-saving offsets, time flags).
using System;
using Vector.Mdf4LibDotNet;

namespace Mdf4Native
{
    public sealed partial class TimeStamp : Mdf4Object
    {
        internal const byte LocalTimeFlag = 1;
        internal const byte OffsetsValidFlag = 2;
        internal static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        internal readonly ulong Ns;
        internal readonly short TimeZoneOffsetMin;
        internal readonly short DstOffsetMin;
        internal readonly byte Flags;

        internal TimeStamp(ulong ns, short timeZoneOffsetMin, short dstOffsetMin, byte flags)
        {
            Ns = ns;
            TimeZoneOffsetMin = timeZoneOffsetMin;
            DstOffsetMin = dstOffsetMin;
            Flags = flags;
        }

        /// <summary>
        /// This moment in UTC with this machine's offset from UTC.
        /// </summary>
        internal static TimeStamp Now()
        {
            DateTime now = DateTime.UtcNow;
            return new TimeStamp((ulong)(now - Epoch).Ticks * 100, (short)TimeZoneInfo.Local.GetUtcOffset(now).TotalMinutes, 0, OffsetsValidFlag);
        }

        /// <summary>
        /// Builds the stored form from time parts: local parts with offsets are turned into UTC, local parts
        /// without offsets stay local (eFlagLocalTime). Returns null for parts that name no valid time.
        /// </summary>
        internal static TimeStamp FromParts(uint year, uint month, uint day, uint hour, uint minute, uint second, uint ns,
            TimeStampType type, int timeZoneOffsetMin, int dstOffsetMin)
        {
            DateTime parts;
            try
            {
                parts = new DateTime((int)year, (int)month, (int)day, (int)hour, (int)minute, (int)second, DateTimeKind.Utc);
            }
            catch (ArgumentOutOfRangeException)
            {
                return null;
            }
            if (ns > 999999999 || parts < Epoch)
            {
                return null;
            }
            long value = (parts - Epoch).Ticks * 100 + ns;
            switch (type)
            {
                case TimeStampType.eUtcTime:
                    return new TimeStamp((ulong)value, 0, 0, 0);
                case TimeStampType.eLocalTime:
                    return new TimeStamp((ulong)value, 0, 0, LocalTimeFlag);
                case TimeStampType.eUtcTimeWithOffsets:
                    return new TimeStamp((ulong)value, (short)timeZoneOffsetMin, (short)dstOffsetMin, OffsetsValidFlag);
                case TimeStampType.eLocalTimeWithOffsets:
                    value -= (timeZoneOffsetMin + dstOffsetMin) * 60L * 1000000000L;
                    return new TimeStamp((ulong)value, (short)timeZoneOffsetMin, (short)dstOffsetMin, OffsetsValidFlag);
                default:
                    return null;
            }
        }

        public int GetTimeZoneOffset()
        {
            return TimeZoneOffsetMin;
        }

        public int GetDaylightSavingTimeOffset()
        {
            return DstOffsetMin;
        }

        /// <summary>
        /// Local parts of a UTC time come from the stored offsets, or from this machine's zone when the file
        /// holds none. A time stored as local time is given as it is.
        /// </summary>
        public ErrorCode GetTimeParts(bool localTime, ref uint year, ref uint month, ref uint day, ref uint hour, ref uint minute, ref uint second, ref uint ns)
        {
            long value = (long)Ns;
            if (localTime && (Flags & LocalTimeFlag) == 0)
            {
                if ((Flags & OffsetsValidFlag) != 0)
                {
                    value += (TimeZoneOffsetMin + DstOffsetMin) * 60L * 1000000000L;
                }
                else
                {
                    value += TimeZoneInfo.Local.GetUtcOffset(Epoch.AddTicks(value / 100)).Ticks * 100;
                }
            }
            DateTime parts = Epoch.AddTicks(value / 100);
            year = (uint)parts.Year;
            month = (uint)parts.Month;
            day = (uint)parts.Day;
            hour = (uint)parts.Hour;
            minute = (uint)parts.Minute;
            second = (uint)parts.Second;
            ns = (uint)(value % 1000000000L);
            return ErrorCode.eOK;
        }
    }
}
