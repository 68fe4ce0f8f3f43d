/*
 * Static entry point for CAN/LIN streaming: each call checks its required arguments with the
 * readability extensions and forwards them to one shared CanLinStreamApiCore. StartStreaming and
 * ConfigureTrace check the identifier, the source details and the file properties, and pass the
 * xnet file and the filter on as given. GetSubscriptionDetails builds a source description from
 * parallel arrays.
 */
using RENDANOR.EventMessaging.GenericSubscriber;
using RENDANOR.EventMessaging;
using MyReadabilityExtensions;

namespace MesSyStreaming.TestStandInterface
{
    public static class CanLinStreamApi
    {
        public static string DummyCommand()
        {
            return ApiCore.DummyCommand();
        }

        public static void StartStreaming(string StreamIdentifyer, MesSyCanLinSubscriptionDetails streamingSource, XnetFileWrapper xnetFile, AsciiFileProperties fileProperties, CanLinFilter filter)
        {
            StreamIdentifyer.EmptyCheck();
            streamingSource.NullCheck();
            fileProperties.NullCheck();

            ApiCore.StartStreaming(StreamIdentifyer, streamingSource, xnetFile, fileProperties, filter);
        }

        public static void ConfigureTrace(string StreamIdentifyer, XnetFileWrapper xnetFile, MesSyCanLinSubscriptionDetails streamingSource, AsciiFileProperties fileProperties, int TracingTimeInSeconds)
        {
            StreamIdentifyer.EmptyCheck();
            streamingSource.NullCheck();
            fileProperties.NullCheck();

            ApiCore.ConfigureTrace(StreamIdentifyer, xnetFile, streamingSource, fileProperties, TracingTimeInSeconds);
        }

        /// <summary>
        /// One core for the whole process, created when the class is first used; every method here
        /// routes through it.
        /// </summary>
        private static CanLinStreamApiCore ApiCore = new CanLinStreamApiCore();

        public static string[] GetCanLinStreamingSourceNames(string StreamIdentifier)
        {
            StreamIdentifier.EmptyCheck();
            return ApiCore.GetCanLinStreamingSourceNames(StreamIdentifier);
        }

        public static void AddPublisher(MesSyCanLinSubscriptionDetails subscriptionDetails)
        {
            subscriptionDetails.NullCheck();
            ApiCore.AddPublisher(subscriptionDetails);
        }

        /// <summary>
        /// The five parallel arrays are forwarded as they are, with no length check at this level.
        /// </summary>
        public static MesSyCanLinSubscriptionDetails GetSubscriptionDetails(
            string[] IpAddresses, int[] Ports, int[] MicrocontrollerIndexes, int[] ControllerSourcesToStream, string[] NameOfStreamingSource)
        {
            return ApiCore.GetSubscriptionDetails(IpAddresses, Ports, MicrocontrollerIndexes, ControllerSourcesToStream, NameOfStreamingSource);
        }
    }
}
