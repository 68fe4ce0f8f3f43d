/*
 * Supplies the NLog logger name that PeriodicPublisher passes to LogManager.
 */
namespace RENDANOR.EventMessaging
{
    internal static class GlobalConstants
    {
        public static string LoggerName = "RENDANOR.EventMessaging";
    }
}
