/*
 * Static entry point for operations shared by every stream type, each keyed by the stream
 * identifier. Each method checks that the identifier is not empty, and the waveform calls also
 * check the selection, before forwarding to a single CommonApiCore. GetStreamingVersion takes no
 * argument.
 */
using RENDANOR.EventMessaging;
using MyReadabilityExtensions;

namespace MesSyStreaming.TestStandInterface
{
    public static class CommonApi
    {
        /// <summary>
        /// Constructing this core raises the thread-pool minimums, so that happens on the first use
        /// of this class.
        /// </summary>
        private static CommonApiCore ApiCore = new CommonApiCore();

        public static bool StopStreaming(string StreamIdentifier)
        {
            StreamIdentifier.EmptyCheck();
            return ApiCore.StopStreaming(StreamIdentifier);
        }

        public static void WriteTraceToFile(string StreamIdentifier)
        {
            StreamIdentifier.EmptyCheck();
            ApiCore.WriteTraceToFile(StreamIdentifier);
        }
        public static StreamType GetStreamType(string StreamIdentifier)
        {
            StreamIdentifier.EmptyCheck();
            return ApiCore.GetStreamType(StreamIdentifier);
        } 

        public static long GetPublisherTicks(string StreamIdentifier)
        {
            StreamIdentifier.EmptyCheck();
            return ApiCore.GetPublisherTicks(StreamIdentifier);
        }

        public static string GetStreamingVersion()
        {
            return ApiCore.GetVersionInfo();
        }

        /// <summary>
        /// The options and TimespanInMilliseconds are passed to the core unchecked, and the core
        /// hands them to the stream's tracer.
        /// </summary>
        public static xyWaveform[] GetCanWaveforms(string StreamIdentifier, xyWaveformSelection selections, GetWaveformOptions options, int TimespanInMilliseconds)
        {
            StreamIdentifier.EmptyCheck();
            selections.NullCheck();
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
