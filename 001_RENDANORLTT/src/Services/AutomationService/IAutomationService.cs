namespace RENDANOR.LTT.Services.AutomationService
{
    /// <summary>
    /// External system signals for control
    /// </summary>
    public interface IAutomationService
    {
        /// <summary>
        /// Ready state exchanged with an external control system.
        /// </summary>
        bool Ready { get; set; }
        /// <summary>
        /// Starts watching the external signals.
        /// </summary>
        void Start();
        /// <summary>
        /// Stops watching the external signals; Start can be called again afterwards.
        /// </summary>
        void Stop();
    }
}
