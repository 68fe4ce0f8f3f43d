/*
 * Wraps one EventMemory, built in the constructor with the given tracing time, as a tracer that
 * can also dump its buffered messages through a file strategy. Every call is forwarded to that
 * EventMemory. The Subscription property keeps the constructor argument, while Subscribe passes on
 * its own parameter.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

#nullable disable
namespace RENDANOR.EventMessaging.GenericSubscriber
{
    public class EventTracer : IGenericSubscriber
  {
    private readonly EventMemory eventMemory;

    public ISubscription Subscription { get; }

    public EventTracer(
      EventAggregator eventAggregator,
      ISubscription Subscription,
      int TracingTimeInSeconds)
    {
      this.Subscription = Subscription;
      this.eventMemory = new EventMemory(eventAggregator, TracingTimeInSeconds);
    }

    public void Subscribe<T>(ISubscription Subscription) => this.eventMemory.Subscribe<T>(Subscription);

    public void Unsubscribe<T>() => this.eventMemory.Unsubscribe<T>();

    public void WriteTraceToFile<T>(IFileTypeStrategy fileStreamer)
    {
      // Reads all buffered messages. A null strategy returns before any file is opened, and an
      // empty buffer still produces a new, closed file. Each item is passed as
      // EventAggregatorMessage, so an item of another type reaches WriteToFile as null.
      List<T> messages = this.eventMemory.GetMessages<T>();
      if (fileStreamer == null)
        return;
      fileStreamer.NewFile();
      if (messages != null && messages.Count > 0)
      {
        foreach (T obj in messages)
          fileStreamer.WriteToFile(obj as EventAggregatorMessage);
      }
      fileStreamer.CloseFile();
    }

    public List<T> GetMessages<T>() => this.eventMemory.GetMessages<T>();

    public List<T> GetMessages<T>(int TimespanInMilliseconds) => this.eventMemory.GetMessages<T>(TimespanInMilliseconds);

    public List<T> GetMessagesSinceLastCall<T>() => this.eventMemory.GetMessagesSinceLastCall<T>();

    public List<T> GetMessagesSinceLastCallAgain<T>() => this.eventMemory.GetMessagesSinceLastCallAgain<T>();

    public void ClearCollectedData() => this.eventMemory.ClearCollectedData();

    public void FinishDatacollection() => this.eventMemory.FinishDatacollection();

    public void ResumeDatacollection() => this.eventMemory.ResumeDatacollection();
  }
}
