using RENDANOR.EventMessaging;
using MyReadabilityExtensions;
using RENDANOR.EventMessaging.GenericSubscriber;
using RENDANOR.EventMessaging.SubscriberManagement;
using System;

namespace MesSyStreaming.TestStandInterface
{
    public static class CommonApi
    {
        /// <summary>
        /// Building this core raises the thread pool minimum (see the CommonApiCore constructor).
        /// That happens on first use of this class.
        /// </summary>
        private static CommonApiCore ApiCore = new CommonApiCore();


        /// <summary>
        /// Stops the streaming of the given input.
        /// </summary>
        /// <returns>True if the stream was found and completely closed.</returns>
        public static bool StopStreaming(string StreamIdentifier)
        {
            StreamIdentifier.EmptyCheck();
            return ApiCore.StopStreaming(StreamIdentifier);
        }


        /// <summary>
        /// Saves the streamed data in the given format.
        /// </summary>
        public static void WriteTraceToFile(string StreamIdentifier, LvFileTypeHelper.FileType fileType)
        {
            StreamIdentifier.EmptyCheck();
            // fileType.value is read on the next call, so this null check has to come first.
            fileType.NullCheck();

            ApiCore.WriteTraceToFile(StreamIdentifier, fileType.value);

        }

        /// <summary>
        /// Performs the given trace action on the stream.
        /// </summary>
        public static void TraceAction(string StreamIdentifier, TraceActions Action)
        {

            // Unlike the other members, this one does not check the identifier for empty. An
            // unknown identifier fails in the core lookup with "Subscriber not found."
            ApiCore.TraceAction(StreamIdentifier, Action);

        }

        /// <summary>
        /// Returns the type of the stream.
        /// </summary>
        public static StreamType GetStreamType(string StreamIdentifier)
        {
            StreamIdentifier.EmptyCheck();
            return ApiCore.GetStreamType(StreamIdentifier);
        }

        public static long GetPublisherTicks(string StreamIdentifier)
        {
            StreamIdentifier.EmptyCheck();
            // The ticks come from the publisher, not the subscriber. The publisher is found
            // through a key built from the stream's first device or channel address.
            return ApiCore.GetPublisherTicks(StreamIdentifier);

        }

        public static string GetStreamingVersion()
        {
            return ApiCore.GetVersionInfo();
        }



        /// <summary>
        /// Returns the selected can waveforms.
        /// </summary>
        /// <param name="StreamIdentifier">Name of the traced stream.</param>
        /// <param name="selections"> The waveform selection.</param>
        /// <param name="options">Waveform options.</param>
        /// <param name="TimespanInMilliseconds">Waveform timespan in milliseconds.</param>
        public static xyWaveform[] GetCanWaveforms(string StreamIdentifier, xyWaveformSelection selections, GetWaveformOptions options, int TimespanInMilliseconds)
        {
            StreamIdentifier.EmptyCheck();
            selections.NullCheck();

            // options and TimespanInMilliseconds are not checked here.
            return ApiCore.GetCanWaveforms(StreamIdentifier, selections, options, TimespanInMilliseconds);

        }

        public static equallySpacedWaveform[] GetAnalogWaveforms(string StreamIdentifier, AnalogWaveSelection selections, GetWaveformOptions options, int TimespanInMilliseconds)
        {
            StreamIdentifier.EmptyCheck();
            selections.NullCheck();

            return ApiCore.GetAnalogWaveforms(StreamIdentifier, selections, options, TimespanInMilliseconds);

        }







    }
}
