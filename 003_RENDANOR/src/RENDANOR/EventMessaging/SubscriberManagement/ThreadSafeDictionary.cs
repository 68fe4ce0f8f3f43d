/*
 * Wraps a ConcurrentDictionary with add and lookup helpers that return booleans, plus
 * lock-protected removal of one or all entries that hands the removed values back to the caller.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

#nullable disable
namespace RENDANOR.EventMessaging.SubscriberManagement
{
  public sealed class ThreadSafeDictionary<TKey, TValue>
  {
    private readonly ConcurrentDictionary<TKey, TValue> dict = new ConcurrentDictionary<TKey, TValue>();
    private readonly object Lock = new object();

    public int Count() => this.dict.Count;

    public bool EntryExists(TKey key) => this.dict.ContainsKey(key);

    public bool EntryDoesNotExist(TKey key) => !this.dict.ContainsKey(key);

    /// <summary>
    /// Returns false when the key is already present. If two callers race past the check, TryAdd
    /// still decides which one wins.
    /// </summary>
    public bool AddEntry(TKey key, TValue value) => !this.EntryExists(key) && this.dict.TryAdd(key, value);

    public bool AddEntry(TKey key, TValue value, Action actionWhenAdded)
    {
      if (this.EntryExists(key))
        return false;
      bool added = this.dict.TryAdd(key, value);
      // The callback runs only for an entry that was actually added.
      if (added)
        actionWhenAdded();
      return added;
    }

    public bool GetEntry(TKey key, out TValue value) => this.dict.TryGetValue(key, out value);

    public void RemoveAll()
    {
      lock (this.Lock)
      {
        do
          ;
        while (this.RemoveFirstEntry());
      }
    }

    public void RemoveAll(out List<TValue> removedItems)
    {
      lock (this.Lock)
      {
        removedItems = new List<TValue>();
        TValue firstEntry;
        while (this.RemoveFirstEntry(out firstEntry))
          removedItems.Add(firstEntry);
      }
    }

    public bool RemoveFirstEntry()
    {
      TValue firstEntry;
      return this.RemoveFirstEntry(out firstEntry);
    }

    public bool RemoveFirstEntry(out TValue firstEntry)
    {
      firstEntry = default (TValue);
      lock (this.Lock)
      {
        // Takes whichever entry enumeration yields first; ConcurrentDictionary guarantees no
        // order, so which value comes out is unspecified. The lock serialises removers that go
        // through this object, but the extension Remove throws if the key vanished in the
        // meantime.
        foreach (System.Collections.Generic.KeyValuePair<TKey, TValue> keyValuePair in this.dict)
        {
          firstEntry = this.dict.Remove<TKey, TValue>(keyValuePair.Key);
          return true;
        }
        return false;
      }
    }

    /// <summary>
    /// Throws when the key is absent, unlike GetEntry and AddEntry.
    /// </summary>
    public void Remove(TKey key) => this.dict.Remove<TKey, TValue>(key);

    public void Remove(TKey key, out TValue entry) => entry = this.dict.Remove<TKey, TValue>(key);

    public bool IsNotEmpty() => !this.dict.IsEmpty;

    public bool IsEmpty() => this.dict.IsEmpty;
  }
}
