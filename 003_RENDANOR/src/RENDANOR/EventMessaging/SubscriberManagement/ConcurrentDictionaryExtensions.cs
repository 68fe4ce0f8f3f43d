using System;
using System.Collections.Concurrent;

#nullable disable
namespace RENDANOR.EventMessaging.SubscriberManagement
{
  internal static class ConcurrentDictionaryExtensions
  {
    private static object locker = new object();

    /// <summary>
    /// Removes and returns the value, throwing instead of returning false when the key is absent.
    /// </summary>
    public static Tsource Remove<TKey, Tsource>(
      this ConcurrentDictionary<TKey, Tsource> dict,
      TKey Key)
    {
      // One static lock for all dictionaries serializes every removal made through this method.
      lock (ConcurrentDictionaryExtensions.locker)
      {
        Tsource source;
        if (!dict.TryRemove(Key, out source))
          throw new Exception("Could not remove item from ConcurrentDictionary.");
        return source;
      }
    }
  }
}
