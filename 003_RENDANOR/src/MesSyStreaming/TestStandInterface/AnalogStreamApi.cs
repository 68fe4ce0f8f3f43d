/*
 * Public static entry point for starting analog file streams, mixed analog and CAN streams, mixed
 * traces and analog traces. Each method checks its required arguments and then hands off to one
 * shared AnalogStreamApiCore instance.
 */
using RENDANOR.EventMessaging.GenericSubscriber;
using MyReadabilityExtensions;

namespace MesSyStreaming.TestStandInterface
{
    public static class AnalogStreamApi
    {
        /// <summary>
        /// Shared by every call, so all streams started through this class go through the same core
        /// object.
        /// </summary>
        static AnalogStreamApiCore ApiCore = new AnalogStreamApiCore();

        public static void StartFileStreaming(   string StreamIdentifier
                                               , AnalogSubscriptionList subscription
                                               , TdmsFileDefinitionWrapper tdmsFileDescription)
        {
            // EmptyCheck rejects a null identifier with ArgumentNullException and an empty one
            // with a plain Exception; whitespace-only identifiers pass.
            StreamIdentifier.EmptyCheck();
            subscription.NullCheck();
            tdmsFileDescription.NullCheck();

            ApiCore.StartFileStreaming(StreamIdentifier, subscription, tdmsFileDescription);
        }

        public static void StartMixedStream(   string StreamIdentifier 
                                             , TdmsFileDefinitionWrapper tdmsFileDescription
                                             , MesSyCanLinSubscriptionDetails canSubscription
                                             , AnalogSubscriptionList analogSubscription
                                             , XnetFileWrapper xnetFile
                                             , TdmsMapping mapping
                                             , DownsamplerProxy.InitProperties downsampling)
        {
            // xnetFile is not checked here and may reach the core as null.
            StreamIdentifier.EmptyCheck();
            tdmsFileDescription.NullCheck();
            mapping.NullCheck();
            canSubscription.NullCheck();
            analogSubscription.NullCheck();
            downsampling.NullCheck();

            // The core takes mapping before the subscriptions and the analog subscription before
            // the CAN one, unlike this method's own parameter order.
            ApiCore.StartMixedStream(StreamIdentifier, tdmsFileDescription, mapping, analogSubscription, canSubscription, xnetFile, downsampling);

        }

        public static void StartMixedTrace(  string StreamIdentifier
                                           , MesSyCanLinSubscriptionDetails canSubscription
                                           , AnalogSubscriptionList analogSubscription
                                           , XnetFileWrapper xnetFile
                                           , int TracingTimeInSeconds)
        {
            StreamIdentifier.EmptyCheck();
            canSubscription.NullCheck();
            analogSubscription.NullCheck();

            // xnetFile and TracingTimeInSeconds are passed on without checks.
            ApiCore.StartMixedTrace(StreamIdentifier, analogSubscription, canSubscription, xnetFile, TracingTimeInSeconds);
        }

        public static void StartTrace(   string StreamIdentifier
                                       , AnalogSubscriptionList subscription
                                       , int TracingTimeInSeconds)
        {
            StreamIdentifier.EmptyCheck();
            subscription.NullCheck();

            ApiCore.StartTrace(StreamIdentifier, subscription, TracingTimeInSeconds);
        }
    }
}
