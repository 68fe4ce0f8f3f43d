/*
 * Turns an event-aggregator message into ASCII bytes for a stream file. The file format given at
 * construction picks both the conversion path and the timestamp format. If an xnet file is
 * present, the message is converted with DBC-based conversion; otherwise the default conversion is
 * used.
 */
using System;
using RENDANOR.EventMessaging;
using MyReadabilityExtensions;
using RENDANOR.EventMessaging.GenericSubscriber;

namespace MesSyStreaming.TestStandInterface
{
    sealed class AsciiConverter : IAsciiConverter
    {
        private readonly AsciiFileFormat fileFormat;
        /// <summary>
        /// Stays null when the wrapper carries no file, and Convert uses that to choose default
        /// over DBC-based conversion.
        /// </summary>
        private readonly XnetFile xnetFile;

        public AsciiConverter(AsciiFileFormat fileFormat, XnetFileWrapper xnetWrapper)
        {
            this.fileFormat = fileFormat;
            if (xnetWrapper.File.IsNotNull())
            {
            xnetFile = xnetWrapper.File;
            }
        }

        public byte[] Convert(EventAggregatorMessage Message, ISubscription subscription)
        {
            var convertable = Message as IMessyAsciiConvertable;
            
            if (convertable != null)
            {
                // The raw SPI debug format skips both the xnet file and the timestamp mapping.
                if (fileFormat == AsciiFileFormat.RawSpiDebugStream)
                {
                    return convertable.ConvertToDebugAscii();
                }

                if (xnetFile.IsNull())
                {
                    return convertable.ConvertToDefaultAscii(subscription, MapConversionFormats(fileFormat));
                }
                else
                {
                    return convertable.ConvertToDbcAscii(xnetFile, subscription, MapConversionFormats(fileFormat));
                }
            }
            // Any message that does not implement IMessyAsciiConvertable is rejected here.
            throw new ArgumentException();
        }

        /// <summary>
        /// Maps three timestamp formats explicitly. Every other value, RawSpiDebugStream included,
        /// falls back to FractionalSeconds.
        /// </summary>
        private GenericMessageCommons.TimeConversionFormat MapConversionFormats(AsciiFileFormat fileFormat)
        {
            switch (fileFormat)
            {
                case AsciiFileFormat.Timestamp_TickCounter:
                    return GenericMessageCommons.TimeConversionFormat.TickCounter;
                case AsciiFileFormat.Timestamp_DateTime:
                    return GenericMessageCommons.TimeConversionFormat.LabviewDateTime;
                case AsciiFileFormat.Timestamp_LongTime:
                    return GenericMessageCommons.TimeConversionFormat.LabviewLongTime;
                default:
                    return GenericMessageCommons.TimeConversionFormat.FractionalSeconds;
            }
        }
    }
}
