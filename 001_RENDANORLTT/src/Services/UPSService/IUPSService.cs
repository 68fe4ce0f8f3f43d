using System;

namespace RENDANOR.LTT.Services.UPSService
{
    /// <summary>
    /// Interface for UPS service.
    /// </summary>
    public interface IUPSService
    {
        /// <summary>
        /// True between PowerInterrupted and PowerRestored.
        /// </summary>
        bool PowerIsInterrupted { get; }
        /// <summary>
        /// Whether the UPS service is switched on.
        /// </summary>
        bool Enabled { get; }

        /// <summary>
        /// Gets delay in milliseconds to wait before the PC will be shut down.
        /// </summary>
        int MsToWaitBeforeShutdown { get; }

        /// <summary>
        /// Gets event raised when power has been interrupted.
        /// </summary>
        event EventHandler PowerInterrupted;
        
        /// <summary>
        /// Gets event raised when power has been restored.
        /// </summary>
        event EventHandler PowerRestored;

        /// <summary>
        /// Starts the UPS service.
        /// </summary>
        void Start();
        
        /// <summary>
        /// Stops the UPS service.
        /// </summary>
        void Stop();

        /// <summary>
        /// Simulates "power interrupted" scenario.
        /// </summary>
        void SimulateOnPowerInterrupted();

        /// <summary>
        /// Simulates "power restored" scenario.
        /// </summary>
        void SimulateOnPowerRestored();
    }
}
