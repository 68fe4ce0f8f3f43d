/*
 * Adds a Remove extension that returns the removed value and throws, instead of returning false,
 * when the key is absent. One static lock serialises these removals across every dictionary.
 */
using System;
using System.Collections.Concurrent;

#nullable disable
namespace RENDANOR.EventMessaging.SubscriberManagement
{
  internal static class ConcurrentDictionaryExtensions
  {
    private static object locker = new object();

    public static TValue Remove<TKey, TValue>(
      this ConcurrentDictionary<TKey, TValue> dict,
      TKey Key)
    {
      lock (ConcurrentDictionaryExtensions.locker)
      {
        TValue value;
        if (!dict.TryRemove(Key, out value))
          throw new Exception("Could not remove item from ConcurrentDictionary.");
        return value;
      }
    }
  }
}
