/*
 * Gives the process one shared EventAggregator. The nested class's static initializer creates the
 * single wrapper once, and Instance returns that wrapper's aggregator.
 */
#nullable disable
namespace RENDANOR.EventMessaging.SubscriberManagement
{
  public sealed class EventAggregatorSingleton
  {
    private volatile EventAggregator eventAggregator = new EventAggregator();

    public static EventAggregator Instance => EventAggregatorSingleton.Nested.instance.eventAggregator;

    private EventAggregatorSingleton()
    {
    }

    private class Nested
    {
      internal static readonly EventAggregatorSingleton instance = new EventAggregatorSingleton();
    }
  }
}
