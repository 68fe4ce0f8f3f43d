/*
 * Buffers messages received from an EventAggregator subscription for a limited time and lets
 * callers read them back by age or by call tag. Subscribe registers ReceiveMessage<T> through a
 * BasicSubscriber. Each received message is queued with the CallTagManager's current tag, and the
 * queue is then trimmed of items older than the memory time. Reads work on a snapshot of the
 * queue. FinishDatacollection and ResumeDatacollection control only storing, not reading.
 */
using LogicFactory.Modules.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

#nullable disable
namespace RENDANOR.EventMessaging.GenericSubscriber
{
  public class EventMemory : IGenericSubscriber
  {
    /// <summary>
    /// Enqueue order equals receive order, so the head is always the oldest item, which
    /// CleanUpMessageQueue relies on.
    /// </summary>
    private readonly ConcurrentQueue<MessageItem> Memory = new ConcurrentQueue<MessageItem>();
    private readonly BasicSubscriber subscriber = new BasicSubscriber();
    private readonly EventAggregator eventAggregator;
    private readonly TimeSpan TracingTime;
    private readonly CallTagManager CallTagManager = new CallTagManager();
    /// <summary>
    /// Holds the tag used by the last GetMessagesSinceLastCall, so GetMessagesSinceLastCallAgain
    /// can repeat that same read.
    /// </summary>
    private object LastCallTag = new object();

    private EventMemory.CollectionState collectionState { get; set; } = EventMemory.CollectionState.StartDatacollection;

    public ISubscription Subscription { get; private set; }

    public EventMemory(EventAggregator eventAggregator, int MemoryTimeInSeconds)
    {
      this.eventAggregator = eventAggregator;
      this.TracingTime = new TimeSpan(0, 0, MemoryTimeInSeconds);
    }

    public void ReceiveMessage<T>(T Message)
    {
      // Null messages are dropped, and once collection is finished nothing is stored or trimmed.
      if (MyReadabilityExtensions.ObjectExtensions.IsNull(Message) || !this.Collecting())
        return;
      this.StoreReceivedMessage(Message);
      this.CleanUpMessageQueue();
    }

    private bool Collecting() => this.collectionState == EventMemory.CollectionState.StartDatacollection || this.collectionState == EventMemory.CollectionState.ResumeDataCollection;

    public void Subscribe<T>(ISubscription SubscriptionDetails)
    {
      this.Subscription = SubscriptionDetails;
      this.subscriber.SubscribeMessages<T>(this.eventAggregator, new Action<T>(this.ReceiveMessage<T>), SubscriptionDetails);
    }

    public void Unsubscribe<T>()
    {
      this.subscriber.UnsubscribeMessages<T>();
      this.ClearCollectedData();
    }

    public void ClearCollectedData() => this.Memory.Clear();

    public void FinishDatacollection() => this.collectionState = EventMemory.CollectionState.FinishDatacollection;

    public void ResumeDatacollection() => this.collectionState = EventMemory.CollectionState.ResumeDataCollection;

    public List<T> GetMessages<T>() => this.GetMessages<T>(-1);

    public List<T> GetMessages<T>(int TimespanInMilliseconds)
    {
      DateTime now = DateTime.Now;
      TimeSpan timeSpan = new TimeSpan(0, 0, 0, 0, TimespanInMilliseconds);
      List<T> messages = new List<T>();
      if (this.Memory.Count != 0)
      {
        foreach (MessageItem messageItem in this.Memory.ToArray())
        {
          // A span of -1 returns everything. Otherwise a message's age must be strictly under the
          // span: with 500, a message 499 ms old is included and one 500 ms old is not. Each
          // stored message must be castable to T, or the cast throws.
          if (TimespanInMilliseconds == -1 || now - messageItem.EnqueueTimestamp < timeSpan)
            messages.Add((T) messageItem.Message);
        }
      }
      return messages;
    }

    public List<T> GetMessagesSinceLastCall<T>()
    {
      // After this switch, messages that arrive get the new current tag, while the read uses the
      // tag that GetPreviousTag reports.
      this.CallTagManager.SetNewTag();
      this.LastCallTag = this.CallTagManager.GetPreviousTag();
      return this.GetMessagesCore<T>(this.LastCallTag);
    }

    public List<T> GetMessagesSinceLastCallAgain<T>() => this.GetMessagesCore<T>(this.LastCallTag);

    private List<T> GetMessagesCore<T>(object CallTag)
    {
      List<T> messages = new List<T>();
      if (this.Memory.Count != 0)
      {
        foreach (MessageItem messageItem in this.Memory.ToArray())
        {
          if (CallTag.Equals(messageItem.CallTag))
            messages.Add((T) messageItem.Message);
        }
      }
      return messages;
    }

    private void StoreReceivedMessage(object Message) => this.Memory.Enqueue(new MessageItem(Message, this.CallTagManager.GetCurrentTag()));

    private void CleanUpMessageQueue()
    {
      while (this.Memory.Count != 0)
      {
        MessageItem oldest;
        // Because the head is the oldest item, stopping at the first one within TracingTime keeps
        // everything behind it. With 10 s, an item 12 s old is dropped. Trimming runs only when a
        // message arrives.
        if (this.Memory.TryPeek(out oldest) && DateTime.Now - oldest.EnqueueTimestamp > this.TracingTime)
        {
          this.Memory.TryDequeue(out _);
        }
        else
          break;
      }
    }

    private enum CollectionState
    {
      StartDatacollection = 1,
      ResumeDataCollection = 2,
      FinishDatacollection = 3,
    }
  }
}
