/*
 * Runs file work for the wrapped strategy on a background task, one command at a time. NewFile
 * creates a queue, adds a NewFileCommand and starts the consumer, and WriteToFile adds one
 * WriteToFileCommand per message. CloseFile adds a CloseFileCommand, waits for the consumer, logs
 * the message count and disposes queue and task. NewFile must come first, since the queue exists
 * only from NewFile until CloseFile; thisLock guards creating, adding to and disposing it.
 */
using System.Collections.Concurrent;
using System.Threading.Tasks;
using NLog;

namespace RENDANOR.EventMessaging.GenericSubscriber
{
    internal class SlowFileIoProxy : IFileTypeStrategy
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IFileTypeStrategy file;
        private Task CommandClientTask;
        private BlockingCollection<ICommand> CommandQueue;
        private readonly object thisLock = new object();
        /// <summary>
        /// Counts messages accepted into the queue, not writes that succeeded.
        /// </summary>
        private uint MessageCounter;

        public SlowFileIoProxy(IFileTypeStrategy file)
        {
            this.file = file;
        }

        public void CloseFile()
        {
            lock (thisLock)
            {
                CommandQueue.Add(new CloseFileCommand(file));
                // Sealed right after the close command, so nothing can follow it and the
                // consumer's last Take returns that command.
                CommandQueue.CompleteAdding();
            }

            // Waits for the consumer to finish; if it ended by rethrowing, WaitAll throws an
            // AggregateException and the disposal below does not run.
            Task.WaitAll(CommandClientTask);

            if (MessageCounter <= 0)
                Logger.Error(new System.Exception("No Messages received."));
            else
                Logger.Info("Number of messages written: " + MessageCounter);

            lock (thisLock)
            {
                DisposeOfObjects();
            }
        }


        private void DisposeOfObjects()
        {

            CommandClientTask.Dispose();
            CommandClientTask = null;
            CommandQueue.Dispose();
            CommandQueue = null;
        }

        /// <summary>
        /// to run only once (task cancelation requires time (up to 2s) and should be done only once)
        /// </summary>
        public void NewFile()
        {
            lock (thisLock)
            {
                try
                {
                    CommandQueue = new BlockingCollection<ICommand>(new ConcurrentQueue<ICommand>());
                    CommandQueue.Add(new NewFileCommand(file));
                    // The consumer starts only after the NewFileCommand is queued, so creating the
                    // file is always the first command it runs.
                    CommandClientTask = Task.Run(() => CommandClient());
                }
                catch (System.Exception e)
                {
                    // Tags the exception with the wrapped file's hash code, the value the consumer
                    // also logs per command.
                    e.Data.Add("File.HashCode", file.GetHashCode());
                    Logger.Error(e);
                    throw e;
                }

            }
        }

        private static bool IsNotExpectedError(System.Exception ex)
        {

            // Substring checks on the message text; only the two handle errors count as expected.
            if (ex.Message.Contains("Invalid channel handle.") || ex.Message.Contains("Invalid channel group handle."))
                return false;
            else
                return true;
        }

        private void CommandClient()
        {
            while (true)
            {
                ICommand command = null;
                try
                {
                    command = CommandQueue.Take();
                    Logger.Info("Execute command: " + command.Name + "  File.HashCode: " + file.GetHashCode());
                    command.Execute();

                    // Comparing the Name ends the loop after the close command, which completes
                    // the task that CloseFile waits on.
                    if (command.Name == "CloseFileCommand") break;
                }
                catch (System.Exception e)
                {
                    Logger.Error(e);
                    //the following errors occur when closing filters and lost bus connection
                    //RM.Warning: Channel group handle is invalid.
                    //RM.Warning: Channel handle is invalid.

                    //if error is not such an expexted error, abort wirting. TDMS file will be corrupted
                    if (IsNotExpectedError(e)) throw;
                    else Logger.Info("Error not rethrown.");

                    // A tolerated error during the close still ends the loop.
                    if (command != null && command.Name == "CloseFileCommand") break;
                }
            }
        }

        public void WriteToFile(EventAggregatorMessage Message)
        {
            //Queue lock to prevent the consumer thread from trying to read
            //the queue when it is already disposed
            if (CommandQueue != null)
            {
                lock (thisLock)
                {
                    // Checked again inside the lock because CloseFile may have sealed or disposed
                    // the queue since the first check; messages arriving then are dropped and not
                    // counted.
                    if (CommandQueue != null && !CommandQueue.IsAddingCompleted)
                    {
                        CommandQueue.Add(new WriteToFileCommand(file, Message));
                        MessageCounter++;
                    }
                }
            }

        }
    }
}
