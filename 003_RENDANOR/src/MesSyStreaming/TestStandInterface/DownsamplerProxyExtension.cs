/*
 * Treats a null downsampler as switched off, giving readable IsOff and IsNotOff checks.
 */
namespace MesSyStreaming.TestStandInterface
{
    static class DownsamplerProxyExtension
    {
        public static bool IsOff(this IDownsampler downsampler)
        {
            return downsampler == null;
        }

        public static bool IsNotOff(this IDownsampler downsampler)
        {
            return !downsampler.IsOff();
        }
    }
}
