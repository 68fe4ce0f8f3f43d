/*
 * Holds the shared logger name that AnalogPublisher passes to LogManager.
 */
namespace MesSyStreaming
{
    static class GlobalConstants
    {
        public static string LoggerName = $"MesSyIIFDStreaming";
    }
}
