/*
 * Actions a caller can request on trace collection: finish it, resume it, or clear what was
 * gathered.
 */
using RENDANOR.EventMessaging;
using RENDANOR.EventMessaging.GenericSubscriber;
using RENDANOR.TDMS.ReadWrite;
using System.Runtime.Serialization.Json;

namespace MesSyStreaming.TestStandInterface
{
    public enum TraceActions
    {
        FinishDataCollection,
        ResumeDatacollection,
        ClearCollectedData
    }
}
