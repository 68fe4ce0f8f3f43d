/*
 * Client side of a named-pipe exchange with ExtAppSubscriberServer. TryToConnect sends a
 * Configuration message carrying the subscription details and requires an ACK reply. GetMessages
 * sends GetMessages and turns the Messages reply into text. Disconnect sends CloseConnection
 * before closing the pipe.
 */
using RENDANOR.PipeMessaging;
using RENDANOR.PipeMessaging.Client;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;

#nullable disable
namespace RENDANOR.EventMessaging.GenericSubscriber
{
  public class ExtAppSubscriberClient
  {
    private PipeMessagingClient client;
    private object subscriptionDetails;

    public ExtAppSubscriberClient(string PipeName) => this.client = new PipeMessagingClient(PipeName);

    public bool ConnectedToServer() => this.client.IsConnected();

    public bool TryToConnect(string StreamIdentifyer, object subscriptionDetails)
    {
      if (this.client.CanTryToConnect())
        this.client.TryToConnect();
      if (this.client.IsConnected())
      {
        this.subscriptionDetails = subscriptionDetails;
        this.client.WriteMessage(new PipeMessage("Configuration", subscriptionDetails));
        // A connected pipe whose reply is not ACK still returns false, the same result as a failed
        // connect.
        if (this.client.ReadMessage().MessageText != "ACK")
          return false;
        Console.WriteLine("Configuration passed!");
      }
      return this.client.IsConnected();
    }

    public void Disconnect()
    {
      if (!this.client.CanDisconnect())
        return;
      this.client.WriteMessage(new PipeMessage("CloseConnection", null));
      this.client.Disconnect();
    }

    /// <summary>
    /// Returns true whenever the reply is Messages, even with no data, in which case the string
    /// stays empty. False means the client is not connected or the reply was something else.
    /// </summary>
    public bool GetMessages<MessageType, PublicationDetails>(out string messages)
    {
      messages = string.Empty;
      if (this.client.IsConnected())
      {
        this.client.WriteMessage(new PipeMessage("GetMessages", null));
        PipeMessage pipeMessage = this.client.ReadMessage();
        if (pipeMessage.MessageText == "Messages")
        {
          if (pipeMessage.Data != null)
          {
            List<MessageType> list = new List<MessageType>();
            StringBuilder stringBuilder = new StringBuilder();
            list.AddRange(pipeMessage.GetData<List<MessageType>>());
            foreach (MessageType message in list)
              (message as EventAggregatorMessage).publicationDetails = (IPublicationDetails) JsonConvert.DeserializeObject<object>((message as EventAggregatorMessage).publicationDetails.ToString());
            foreach (MessageType message in list)
            {
              byte[] bytes = message is GenericCanMessage ? (message as GenericCanMessage).ConvertMessageToByteArray() : (message is GenericLinMessage ? (message as GenericLinMessage).ConvertMessageToByteArray() : null);
              // The messages write their text lines as UTF-8; a message that is neither CAN nor LIN
              // has no line and is skipped.
              if (bytes != null)
                stringBuilder.Append(Encoding.UTF8.GetString(bytes));
            }
            messages = stringBuilder.ToString();
          }
          return true;
        }
      }
      return false;
    }
  }
}
