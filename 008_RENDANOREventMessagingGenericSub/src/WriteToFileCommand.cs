/*
 * Queued command carrying one message, which is written through the wrapped file strategy when
 * SlowFileIoProxy's consumer runs the command.
 */
using System;
namespace RENDANOR.EventMessaging.GenericSubscriber
{
    internal class WriteToFileCommand : ICommand
    {
        private readonly EventAggregatorMessage Message;
        private readonly IFileTypeStrategy file;
        private readonly Object SubscriptionDetails;

        public string Name { get; }

        public WriteToFileCommand(IFileTypeStrategy file, EventAggregatorMessage Message)
        {

            this.Message = Message;
            this.file = file;
            Name = "WriteToFileCommand";
        }

        public void Execute()
        {
            // With a null file strategy the command does nothing instead of throwing.
            if (file != null)
                file.WriteToFile(Message);
        }
    }
}
