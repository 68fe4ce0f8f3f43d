using System.Threading;

namespace RENDANOR.EventMessaging
{
    /// <summary>
    /// Defines a tick timer, that handles a tick event on 
    /// a definied basis.
    /// </summary>
    internal class TickTimer
    {
        /// <summary>
        /// Null after Dispose. Every method checks it, so calls after disposal do nothing.
        /// </summary>
        private System.Threading.Timer timer;

        /// <summary>
        /// Gets or sets the period of the timer.
        /// </summary>
        public int period { get; set; }

        private readonly object snycLock = new object();

        /// <summary>
        /// Initial the default constructor.
        /// </summary>
        public TickTimer(TimerCallback callback, object state, int period)
        {
            this.period = period;
            // Infinite due time and period, so no callback fires before Start.
            timer = new System.Threading.Timer(callback, state, Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Initializes the tick timer with default parameter.
        /// </summary>
        /// <param name="callback">Defines the method to call back.</param>
        /// <param name="period">Defines the timer period.</param>
        public TickTimer(TimerCallback callback, int period) : this(callback, null, period) { }

        /// <summary>
        /// Starts the timer.
        /// </summary>
        public void Start()
        {
            lock ( snycLock )
            {
                if(timer != null)
                {
                    // First callback after one period, then one every period ms. A changed period
                    // takes effect on the next Start.
                    timer.Change(period, period);
                }
            }
        }

        /// <summary>
        /// Stops the timer.
        /// </summary>
        public void Stop()
        {
            lock ( snycLock )
            {
                if(timer != null)
                {
                    timer.Change(Timeout.Infinite, Timeout.Infinite);
                }
            }
        }

        /// <summary>
        /// Used to dispose the timer.
        /// </summary>
        public void Dispose()
        {
            lock ( snycLock )
            {
                if( timer != null)
                {
                    // Stop takes the same lock again, which works because Monitor locks are
                    // reentrant. Callbacks already queued may still run after Dispose.
                    Stop();
                    timer.Dispose();
                    timer = null;
                }
            }
        }
    }
}
