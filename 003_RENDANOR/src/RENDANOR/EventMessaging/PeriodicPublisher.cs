using RENDANOR.EventMessaging.SubscriberManagement;
using NLog;
using System.Threading;

namespace RENDANOR.EventMessaging
{
    /// <summary>
    /// Defines a publisher, that publishes data on a periodic timer.
    /// </summary>
    public abstract class PeriodicPublisher : Publisher, IAutomatedPublisher
    {
        /// <summary>
        /// Serializes publishing, connecting and disconnecting, so a tick never publishes while the
        /// device is being connected or disconnected.
        /// </summary>
        private readonly object lockingObject = new object();

        /// <summary>
        /// Set while the device is connected, read and written only under the lock.
        /// </summary>
        private bool connected;

        /// <summary>
        /// Accessed through Interlocked, because a 64-bit read is not atomic in a 32-bit process.
        /// </summary>
        private long PublisherTicks;

        /// <summary>
        /// Initializes the constructor with default parameter.
        /// </summary>
        /// <param name="eventAggregator">Defines the eventaggregator to publish messages.</param>
        public PeriodicPublisher(EventAggregator eventAggregator) : this(eventAggregator, 100){ }

        /// <summary>
        /// Initialize the constructor with detailed parameter.
        /// </summary>
        /// <param name="eventAggregator">Defines the eventaggregator to publish messages.</param>
        /// <param name="TimerPeriod">Defines the timer period in milliseconds.</param>
        public PeriodicPublisher(EventAggregator eventAggregator, int TimerPeriod) : base(eventAggregator)
        {
            // The timer is created stopped, and ticks begin only with Connect. At the default 100
            // ms there are at most about ten publications per second, fewer when publishing is
            // slow.
            tickTimer = new TickTimer(TickEvent, TimerPeriod);
        }

        private void TickEvent(object args)
        {
            // Stopped first so ticks never overlap when publishing takes longer than the period.
            // Start rearms it afterwards, so the interval counts from the end of each tick.
            tickTimer.Stop();
            lock ( lockingObject )
            {
                if ( !connected )
                {
                    return;
                }
                Logger.Info(this.GetType().Name + (": TickEvent."));
                Publish();
            }
            // Reached only if Publish returns. An exception skips the count and leaves the timer
            // stopped.
            Interlocked.Increment(ref PublisherTicks);
            tickTimer.Start();
        }

        /// <summary>
        /// Used to connect the publisher with the device.
        /// </summary>
        public void Connect()
        {
            lock ( lockingObject )
            {
                ConnectDevice();
                connected = true;
                Logger.Info(this.GetType().Name + (": Device connected."));
                tickTimer.Start();
            }
        }

        /// <summary>
        /// Used to disconnect the publisher from the device.
        /// </summary>
        public void Disconnect()
        {
            // Stopped before taking the lock, so no new tick starts while the device disconnects.
            // A tick still publishing may rearm the timer once; the next tick sees the cleared flag
            // and does not rearm. A later Connect resumes ticking.
            tickTimer.Stop();
            lock ( lockingObject )
            {
                connected = false;
                DisconnectDevice();
                Logger.Info(this.GetType().Name + (": Device disconnected."));
            }
        }

        /// <summary>
        /// Used to publish a message.
        /// </summary>
        public void Publish()
        {
            lock ( lockingObject )
            {
                // The count reported by PublishMessage is used only for the log line.
                PublishMessage ( out int NumberOfMessages );
                Logger.Info( GetType().Name + ": Published {0} messages." , NumberOfMessages);
            }

        }

        /// <summary>
        /// Returns the number of ticks of the publisher.
        /// </summary>
        public long GetPublisherTicks () => Interlocked.Read ( ref PublisherTicks );

        /// <summary>
        /// Abstract method to publish a message.
        /// </summary>
        /// <param name="numberOfMessages">Returns the number of published messages.</param>
        public abstract void PublishMessage(out int numberOfMessages);

        /// <summary>
        /// Abstract method to connect the publisher to the device.
        /// </summary>
        public abstract void ConnectDevice();

        /// <summary>
        /// Abstract method to disconnect the publisher from the device.
        /// </summary>
        public abstract void DisconnectDevice();

        private static readonly Logger Logger = LogManager.GetLogger(GlobalConstants.LoggerName);

        private readonly TickTimer tickTimer;
        
    }
}
