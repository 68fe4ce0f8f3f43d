/*
 * Enumerates ASCII output formats: four timestamp styles plus a raw SPI debug stream.
 */
using RENDANOR.EventMessaging;
using RENDANOR.EventMessaging.GenericSubscriber;
using JetBrains.Annotations;

namespace MesSyStreaming.TestStandInterface
{
    enum AsciiFileFormat
    {
        Timestamp_FractionalSeconds,
        Timestamp_TickCounter,
        Timestamp_DateTime,
        Timestamp_LongTime,

        #region Messy ASCII
        /// <summary>
        /// Pinned at 33, apart from the implicit values 0 to 3 above.
        /// </summary>
        RawSpiDebugStream = 33
        #endregion
    }
}
