/*
 * Keeps named subscribers and publishers in two thread-safe dictionaries and ties their lifetimes
 * together. Adding a subscriber replaces any subscriber with the same identifier and subscribes it
 * to EventAggregatorMessage. Adding a publisher connects it once per key. Removing a subscriber
 * unsubscribes it, and when the last subscriber is gone every publisher is removed and
 * disconnected. Errors are logged through NLog and rethrown.
 */
using NLog;
using System;
using System.Collections.Generic;

#nullable disable
namespace RENDANOR.EventMessaging.SubscriberManagement
{
  public class PublisherSubscriberManager
  {
    private static readonly Logger Logger = LogManager.GetLogger(GlobalConstants.LoggerName);
    private ThreadSafeDictionary<string, IAutomatedPublisher> publisherDict = new ThreadSafeDictionary<string, IAutomatedPublisher>();
    /// <summary>
    /// Guards the publisher check-and-add and the bulk publisher teardown so the two cannot
    /// interleave.
    /// </summary>
    private readonly object publisherLock = new object();
    private ThreadSafeDictionary<string, IGenericSubscriber> subscriberDict = new ThreadSafeDictionary<string, IGenericSubscriber>();

    public void AddSubscriber(SubscriberComposite aggregat)
    {
      try
      {
        // If the replaced subscriber was the only one, all publishers are disconnected before the
        // new subscriber is added.
        this.RemoveSubscriberIfExisting(aggregat.identifier);
        bool added = this.subscriberDict.AddEntry(aggregat.identifier, aggregat.subscriber);
        if (added)
          aggregat.subscriber.Subscribe<EventAggregatorMessage>(aggregat.subscription);
        if (!added)
          throw new Exception("Could not add subscriber.");
        PublisherSubscriberManager.Logger.Info("Added Subscriber.");
      }
      catch (Exception ex)
      {
        PublisherSubscriberManager.Logger.Error<Exception>(ex);
        PublisherSubscriberManager.Logger.Info("Error in AddSubscriber.");
        throw ex;
      }
    }

    public void AddPublisher(string Key, IAutomatedPublisher publisher)
    {
      try
      {
        lock (this.publisherLock)
        {
          // An existing key returns silently, so the first publisher registered under a key stays
          // and is never replaced or reconnected.
          if (!this.publisherDict.EntryDoesNotExist(Key))
            return;
          bool added = this.publisherDict.AddEntry(Key, publisher);
          if (added)
            publisher.Connect();
          if (!added)
            throw new Exception("Could not add Publisher");
          PublisherSubscriberManager.Logger.Info("Added Publisher.");
        }
      }
      catch (Exception ex)
      {
        PublisherSubscriberManager.Logger.Info("Error in AddPublisher.");
        PublisherSubscriberManager.Logger.Error<Exception>(ex);
        throw ex;
      }
    }

    private void RemoveSubscriberIfExisting(string StreamIdentifyer)
    {
      if (!this.subscriberDict.EntryExists(StreamIdentifyer))
        return;
      this.RemovePublisherAndSubscriber(StreamIdentifyer);
    }

    public bool RemovePublisherAndSubscriber(string StreamIdentifyer)
    {
      try
      {
        bool exists = this.subscriberDict.EntryExists(StreamIdentifyer);
        if (exists)
        {
          // This is only logged; removal continues even when no publisher exists.
          if (this.publisherDict.IsEmpty())
            PublisherSubscriberManager.Logger.Info("DesignError. There was no publisher.");
          IGenericSubscriber entry;
          // Remove throws if another thread removed the key after the existence check; the catch
          // logs and rethrows that.
          this.subscriberDict.Remove(StreamIdentifyer, out entry);
          entry.Unsubscribe<EventAggregatorMessage>();
          PublisherSubscriberManager.Logger.Info("Removed Subscriber.");
          this.RemovePublishersIfNoSubscriberLeft();
        }
        return exists;
      }
      catch (Exception ex)
      {
        PublisherSubscriberManager.Logger.Error<Exception>(ex);
        throw ex;
      }
    }

    private void RemovePublishersIfNoSubscriberLeft()
    {
      lock (this.publisherLock)
      {
        // Continues only when no subscriber is left and at least one publisher exists.
        if (!this.subscriberDict.IsEmpty() || !this.publisherDict.IsNotEmpty())
          return;
        List<IAutomatedPublisher> removedItems = new List<IAutomatedPublisher>();
        // Publishers are disconnected after they leave the dictionary. If entries remain, one more
        // pass is made before throwing.
        this.publisherDict.RemoveAll(out removedItems);
        this.DisconnectAllPublisher(removedItems);
        if (this.publisherDict.IsEmpty())
          PublisherSubscriberManager.Logger.Info("Removed Publisher.");
        if (!this.publisherDict.IsNotEmpty())
          return;
        PublisherSubscriberManager.Logger.Info("Could not clean up PublisherDictionary. Remaining elements: " + this.publisherDict.Count().ToString());
        this.publisherDict.RemoveAll(out removedItems);
        this.DisconnectAllPublisher(removedItems);
        if (!this.publisherDict.IsNotEmpty())
          return;
        throw new Exception("Could not clean up PublisherDictionary. Remaining elements: " + this.publisherDict.Count().ToString());
      }
    }

    private void DisconnectAllPublisher(List<IAutomatedPublisher> removedPublisher)
    {
      foreach (IAutomatedPublisher publisher in removedPublisher)
        publisher.Disconnect();
    }

    public bool GetSubscriber(string StreamIdentifyer, out IGenericSubscriber subscriber)
    {
      try
      {
        // Returns false, with a default subscriber, when the identifier is unknown.
        return this.subscriberDict.GetEntry(StreamIdentifyer, out subscriber);
      }
      catch (Exception ex)
      {
        PublisherSubscriberManager.Logger.Error<Exception>(ex);
        throw ex;
      }
    }

    public bool GetPublisher(string Key, out IAutomatedPublisher Publisher)
    {
      try
      {
        return this.publisherDict.GetEntry(Key, out Publisher);
      }
      catch (Exception ex)
      {
        PublisherSubscriberManager.Logger.Error<Exception>(ex);
        throw ex;
      }
    }

    public bool PublisherExists(string Key)
    {
      try
      {
        return this.publisherDict.EntryExists(Key);
      }
      catch (Exception ex)
      {
        PublisherSubscriberManager.Logger.Error<Exception>(ex);
        throw ex;
      }
    }
  }
}
