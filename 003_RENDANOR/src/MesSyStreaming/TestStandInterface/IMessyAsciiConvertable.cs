/*
 * Contract for types that render themselves as ASCII bytes in three forms: a debug dump, a default
 * layout driven by a subscription and timestamp format, and a DBC layout that also takes an
 * XnetFile.
 */
using RENDANOR.EventMessaging;
using RENDANOR.EventMessaging.GenericSubscriber;
using RENDANOR.EventMessaging.SubscriberManagement;
using RENDANOR.TDMS.ReadWrite;
using NLog;
using System.Collections.Concurrent;

namespace MesSyStreaming.TestStandInterface
{
    interface IMessyAsciiConvertable
    {
        byte[] ConvertToDebugAscii();

        byte[] ConvertToDefaultAscii(ISubscription subscription, GenericMessageCommons.TimeConversionFormat timestampFormat);

        byte[] ConvertToDbcAscii(XnetFile xnetFile, ISubscription subscription, GenericMessageCommons.TimeConversionFormat timestampFormat);
    }
}
