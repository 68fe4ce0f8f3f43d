/*
 * Returns one process-wide PublisherSubscriberManager. The manager is created with the type's
 * static fields, so Instance always returns that same object. The double-checked lock on syncRoot
 * governs only the creation of the private wrapper instance, which the getter never returns.
 */
#nullable disable
namespace RENDANOR.EventMessaging.SubscriberManagement
{
    public sealed class PublisherSubscriberManagerSingleton
  {
    private static volatile PublisherSubscriberManager manager = new PublisherSubscriberManager();
    private static object syncRoot = new object();
    private static volatile PublisherSubscriberManagerSingleton instance;

    private PublisherSubscriberManagerSingleton()
    {
    }

    public static PublisherSubscriberManager Instance
    {
      get
      {
        if (PublisherSubscriberManagerSingleton.instance == null)
        {
          lock (PublisherSubscriberManagerSingleton.syncRoot)
          {
            if (PublisherSubscriberManagerSingleton.instance == null)
              PublisherSubscriberManagerSingleton.instance = new PublisherSubscriberManagerSingleton();
          }
        }
        return PublisherSubscriberManagerSingleton.manager;
      }
    }
  }
}
