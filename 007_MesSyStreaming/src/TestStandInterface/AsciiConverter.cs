/*
 * Turns event messages into ASCII byte arrays for file output, using one of three conversions that
 * the message itself provides. The format fixed at construction and whether the wrapper held an
 * xnet file pick the path. The raw SPI debug format always wins. Otherwise a missing xnet file
 * selects the default text and a present one selects the DBC-based text, each with a timestamp
 * style mapped from the format.
 */
using RENDANOR.EventMessaging;
using RENDANOR.EventMessaging.GenericSubscriber;
using System;
using System.IO;
using MyReadabilityExtensions;

namespace MesSyStreaming.TestStandInterface
{
    internal sealed class AsciiConverter : IAsciiConverter
    {
        private readonly AsciiFileFormat fileFormat;

        private readonly XnetFile xnetFile;

        public AsciiConverter(AsciiFileFormat fileFormat, XnetFileWrapper xnetWrapper)
        {
            this.fileFormat = fileFormat;
            // xnetFile stays null when the wrapper holds no file, and Convert reads that null as a
            // request for the default ASCII conversion.
            if(xnetWrapper.File.IsNotNull())
            {
                xnetFile = xnetWrapper.File;
            }
        }

        public byte[] Convert(EventAggregatorMessage Message, ISubscription subscription)
        {
            IMessyAsciiConvertable convertable = Message as IMessyAsciiConvertable;
            if (convertable != null)
            {
                if (fileFormat == AsciiFileFormat.RawSpiDebugStream)
                {
                    return convertable.ConvertToDebugAscii();
                }
                else if(xnetFile.IsNull())
                {
                    return convertable.ConvertToDefaultAscii(subscription, MapConversionFormats(fileFormat));
                }
                else
                {
                    return convertable.ConvertToDbcAscii(xnetFile, subscription, MapConversionFormats(fileFormat));
                }
            }
            // Messages that do not implement IMessyAsciiConvertable have no text form and are
            // rejected here.
            throw new ArgumentException();
        }

        private GenericMessageCommons.TimeConversionFormat MapConversionFormats(AsciiFileFormat fileFormat)
        {
            switch (fileFormat)
            {
                case AsciiFileFormat.Timestamp_TickCounter:
                    return GenericMessageCommons.TimeConversionFormat.TimestampAsTicks;
                case AsciiFileFormat.Timestamp_DateTime:
                    return GenericMessageCommons.TimeConversionFormat.TimestampAsDateTime;
                case AsciiFileFormat.Timestamp_LongTime:
                    return GenericMessageCommons.TimeConversionFormat.TimestampAsLongTime;
                // Formats without a timestamp mapping yield NoTimestamp; Convert never calls this
                // for the raw debug format.
                default:
                    return GenericMessageCommons.TimeConversionFormat.NoTimestamp;
            }
        }
    }
}
