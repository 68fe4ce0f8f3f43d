/*
 * Server side of the pipe exchange: a small state machine that lets one external client subscribe
 * to the EventAggregator and poll for buffered messages. Each ProvideMessages call does one step
 * for the current state. It first detects a client, then accepts its Configuration by creating a
 * fresh EventMemory and subscribing it, then answers each GetMessages with the messages gathered
 * since the previous request. An unexpected or missing message closes the pipe, waits again,
 * unsubscribes and raises DisconnectedEvent. All work runs under one lock, which the helpers
 * re-enter; Monitor locks allow this.
 */
using LogicFactory.Modules.Common;
using System;
using System.Collections.Generic;

#nullable disable
namespace RENDANOR.EventMessaging.GenericSubscriber
{
  public class ExtAppSubscriberServer
  {
    public EventMemory eventMemory;
    private RENDANOR.PipeMessaging.Server.PipeMessagingServer server;
    private EventAggregator eventAggregator;
    public ISubscription subscriptionDetails;
    private ExtAppSubscriberStateMachine stateMachine = new ExtAppSubscriberStateMachine();
    private readonly object locker = new object();

    public event ExtAppSubscriberServer.ClientConnectedEvent ConnectedEvent;

    public event ExtAppSubscriberServer.ClientDisconnectedEvent DisconnectedEvent;

    public ExtAppSubscriberServer(EventAggregator eventAggregator, string PipeName)
    {
      lock (this.locker)
      {
        this.server = new RENDANOR.PipeMessaging.Server.PipeMessagingServer(PipeName, false);
        this.eventAggregator = eventAggregator;
        // The pipe starts waiting for a client here. ProvideMessages notices the connection only
        // later, in the NotConnected state.
        this.server.WaitForConnection();
      }
    }

    public void ProvideMessages<MessageType, SubscriptionDetails>()
    {
      lock (this.locker)
      {
        switch (this.stateMachine.CurrentState)
        {
          case ProcessState.NotConnected:
            if (!this.server.ClientIsConnected())
              break;
            this.stateMachine.MoveNext(Command.StartConfiguration);
            break;
          case ProcessState.Configuration:
            // Exactly one message is read per call. Anything other than Configuration, including
            // CloseConnection or no message, tears the connection down.
            if (this.ConfigurationReceived<MessageType, SubscriptionDetails>())
            {
              this.stateMachine.MoveNext(Command.StartTransmission);
              break;
            }
            this.ConnectionLost<MessageType, SubscriptionDetails>();
            break;
          case ProcessState.Transmission:
            // In Transmission, only a GetMessages request keeps the connection. Any other message,
            // or an empty read, counts as lost.
            if (this.TrasnmissionSuccessful<MessageType, SubscriptionDetails>())
              break;
            this.ConnectionLost<MessageType, SubscriptionDetails>();
            break;
        }
      }
    }

    private bool TrasnmissionSuccessful<MessageType, SubscriptionDetails>()
    {
      lock (this.locker)
      {
        if (!this.server.ClientIsConnected())
          return false;
        PipeMessaging.PipeMessage message;
        this.server.ReadMessage(out message);
        if (message != null)
        {
          if (message.MessageText == "GetMessages")
          {
            // The EventMemory's call tags limit each reply to messages stored since the previous
            // GetMessages.
            List<MessageType> messagesSinceLastCall = this.eventMemory.GetMessagesSinceLastCall<MessageType>();
            if (messagesSinceLastCall != null)
            {
              this.server.WriteMessage(new PipeMessaging.PipeMessage("Messages", messagesSinceLastCall));
              return true;
            }
            this.server.WriteMessage(new PipeMessaging.PipeMessage("Messages", null));
            return true;
          }
          return false;
        }
        return false;
      }
    }

    private bool ConfigurationReceived<MessageType, SubscriptionDetails>()
    {
      lock (this.locker)
      {
        if (!this.server.ClientIsConnected())
          return false;
        PipeMessaging.PipeMessage message;
        this.server.ReadMessage(out message);
        if (message != null)
        {
          if (message.MessageText == "Configuration")
          {
            this.subscriptionDetails = (ISubscription) message.GetData<SubscriptionDetails>();
            // Each configuration replaces the EventMemory with a new one that holds messages for
            // 10 s. The previous one was unsubscribed by ConnectionLost.
            this.eventMemory = new EventMemory(this.eventAggregator, 10);
            this.eventMemory.Subscribe<MessageType>(this.subscriptionDetails);
            this.server.WriteMessage(new PipeMessaging.PipeMessage("ACK", null));
            this.FireConnectedEvent();
            return true;
          }
          if (message.MessageText == "CloseConnection")
          {
            this.server.WriteMessage(new PipeMessaging.PipeMessage("ACK", null));
            return false;
          }
          return false;
        }
        return false;
      }
    }

    private void ConnectionLost<MessageType, SubscriptionDetails>()
    {
      lock (this.locker)
      {
        // The pipe is reopened for the next client before the state is reset and the old memory
        // unsubscribed. eventMemory can still be null if no configuration ever arrived.
        this.server.Close();
        this.server.WaitForConnection();
        this.stateMachine.MoveNext(Command.ConnectionLost);
        this.eventMemory?.Unsubscribe<MessageType>();
        this.FireDisconnectedEvent();
      }
    }

    private void FireConnectedEvent()
    {
      EventArgs e = new EventArgs();
      ExtAppSubscriberServer.ClientConnectedEvent connectedEvent = this.ConnectedEvent;
      if (connectedEvent == null)
        return;
      // Handlers receive the EventMemory as sender and run while the lock is held.
      connectedEvent(this.eventMemory, e);
    }

    private void FireDisconnectedEvent()
    {
      EventArgs e = new EventArgs();
      ExtAppSubscriberServer.ClientDisconnectedEvent disconnectedEvent = this.DisconnectedEvent;
      if (disconnectedEvent == null)
        return;
      disconnectedEvent(this.eventMemory, e);
    }

    public delegate void ClientConnectedEvent(object a, EventArgs e);

    public delegate void ClientDisconnectedEvent(object a, EventArgs e);
  }
}
