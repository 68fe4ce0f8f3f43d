using RENDANOR.EventMessaging.GenericSubscriber;
using MyReadabilityExtensions;

namespace MesSyStreaming.TestStandInterface
{
    /// <summary>
    /// Main framework for CAN Streaming.
    /// </summary>
    public static class CanLinStreamApi
    {
        /// <summary>
        /// A single core is shared by every caller of this static class. It is created once, when
        /// the class is first used.
        /// </summary>
        private static CanLinStreamApiCore ApiCore = new CanLinStreamApiCore();

        /// <summary>
        /// Use this command to avoid 25 Sec delay when calling a api in leanpresso the first time.
        /// </summary>
        public static string DummyCommand()
        {
            return ApiCore.DummyCommand();
        }

        /// <summary>
        /// Receives data on the configured signals and writes into all supported view types.
        /// </summary>
        /// <param name="xnetFile">Optional: dbc file must be defined to parse CAN signals to wave or ascii files. </param>
        /// <param name="fileProperties">File configuration.</param>
        public static void StartStreaming(string StreamIdentifyer, MesSyCanLinSubscriptionDetails streamingSource, XnetFileWrapper xnetFile, AsciiFileProperties fileProperties, CanLinFilter filter)
        {
            // Only the identifier, the source and the file properties are checked. xnetFile and
            // filter are passed on as given, and xnetFile is documented as optional.
            StreamIdentifyer.EmptyCheck();
            streamingSource.NullCheck();
            fileProperties.NullCheck();


            ApiCore.StartStreaming(StreamIdentifyer, streamingSource, xnetFile, fileProperties, filter);
        }

        /// <summary>
        /// Configures streaming for trace mode.
        /// </summary>
        public static void ConfigureTrace(string StreamIdentifyer, MesSyCanLinSubscriptionDetails subscriptionDetails, int TracingTimeInSeconds, XnetFileWrapper xnetFile)
        {
            StreamIdentifyer.EmptyCheck();
            subscriptionDetails.NullCheck();


            // TracingTimeInSeconds and xnetFile reach the core unchecked.
            ApiCore.ConfigureTrace(StreamIdentifyer, subscriptionDetails, TracingTimeInSeconds, xnetFile);

        }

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
        /// No argument checks are made here; the five arrays go to the core as given.
        /// </summary>
        public static MesSyCanLinSubscriptionDetails GetSubscriptionDetails(string[] IpAddresses, int[] Ports, int[] MicrocontrollerIndexes, int[] ControllerSourcesToStream, string[] NameOfStreamingSource)
        {
            return ApiCore.GetSubscriptionDetails(IpAddresses, Ports, MicrocontrollerIndexes, ControllerSourcesToStream, NameOfStreamingSource);
        }



    }
}
