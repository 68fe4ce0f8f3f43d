/*
 * Watches a digital input on a National Instruments DAQmx device and raises PowerInterrupted or
 * PowerRestored when the reading crosses the trigger value. Settings are read once from the "UPS"
 * module config in the constructor. Start launches a background thread that, every Interval
 * milliseconds, opens a DAQmx task, reads the port once and compares the value with the trigger
 * value; Stop clears the loop flag and waits for the thread. The events are raised on that monitor
 * thread, and a DAQ error is reported through the error service and ends the loop.
 */
using System;
using System.Threading;
using NationalInstruments.DAQmx;

namespace RENDANOR.LTT.Services.UPSService
{
    public class UPSService : IUPSService
    {
        private string resource;
        private string channelName = "upsChannel";
        /// <summary>
        /// Volatile because Stop and the error path write it while the monitor thread reads it.
        /// </summary>
        private volatile bool monitorRunning = true;
        private uint triggerValue = 1;
        private int interval = 500;
        private Thread monitorThread;

        public bool PowerIsInterrupted
        {
            get;
            private set;
        }
        public bool Enabled
        {
            // Start does nothing unless a resource name is set and the interval is positive.
            get { return !string.IsNullOrEmpty(resource) && interval > 0; }
        }

        public int MsToWaitBeforeShutdown
        {
            get;
            private set;
        }

        public event EventHandler PowerInterrupted;

        public event EventHandler PowerRestored;

        public UPSService()
        {
            resource = RENDANOR.LTT.Config.GlobalConfig.ModulesConfig.GetModuleParamValue("UPS", "Resource");
            triggerValue = Convert.ToUInt32(RENDANOR.LTT.Config.GlobalConfig.ModulesConfig.GetModuleParamValue("UPS", "TriggerValue"));
            interval = Convert.ToInt32(RENDANOR.LTT.Config.GlobalConfig.ModulesConfig.GetModuleParamValue("UPS", "Interval"));
            // One minute unless the optional MsToWaitBeforeShutdown parameter exists; this class
            // only stores and exposes the value.
            MsToWaitBeforeShutdown = 60000;
            if (RENDANOR.LTT.Config.GlobalConfig.ModulesConfig.ModuleParamValueExists("UPS", "MsToWaitBeforeShutdown"))
                MsToWaitBeforeShutdown = Convert.ToInt32(RENDANOR.LTT.Config.GlobalConfig.ModulesConfig.GetModuleParamValue("UPS", "MsToWaitBeforeShutdown"));
        }

        public void Start()
        {
            // A second Start while a thread is recorded is ignored. After the loop ends on a DAQ
            // error the thread is still recorded, so Stop must be called before Start can run
            // monitoring again.
            if (Enabled && monitorThread == null)
            {
                Bootstrap.AppLog.Info("UPS service is running.");
                PowerIsInterrupted = false;
                monitorThread = new Thread(MonitorPowerSupply);
                monitorThread.Name = "UPS Monitor";
                monitorThread.IsBackground = true;
                monitorRunning = true;
                monitorThread.Start();
            }
        }

        public void Stop()
        {
            if (monitorThread != null)
            {
                monitorRunning = false;
                // The flag is checked only at the top of the loop, so Join can wait up to one
                // interval plus one read.
                monitorThread.Join();
                monitorThread = null;
            }
        }

        private void OnPowerInterrupted()
        {
            PowerIsInterrupted = true;
            if (PowerInterrupted != null)
                PowerInterrupted(this, EventArgs.Empty);
        }

        /// <summary>
        /// The Simulate methods set the state and raise the event on the caller's thread; the next
        /// real reading is compared with that state, so after SimulateOnPowerInterrupted a reading
        /// other than the trigger value raises PowerRestored.
        /// </summary>
        public void SimulateOnPowerInterrupted()
        {
            OnPowerInterrupted();
        }

        private void OnPowerRestored()
        {
            PowerIsInterrupted = false;
            if (PowerRestored != null)
                PowerRestored(this, EventArgs.Empty);
        }

        public void SimulateOnPowerRestored()
        {
            OnPowerRestored();
        }

        private void MonitorPowerSupply()
        {
            while (monitorRunning)
            {
                // Sleeping comes before the read, so the first reading arrives one interval after
                // Start.
                Thread.Sleep(interval);
                try {
                        // Task here is the DAQmx task type; a fresh one is created and disposed on
                        // every cycle.
                        using (Task task = new Task()) {
                        task.DIChannels.CreateChannel(resource, channelName, ChannelLineGrouping.OneChannelForAllLines);
                        var reader = new NationalInstruments.DAQmx.DigitalSingleChannelReader(task.Stream);
                        // The whole port value must equal triggerValue: with triggerValue 1, a
                        // reading of 1 means interrupted, and 0 or 3 mean restored. An event fires
                        // only when the state changes.
                        if (reader.ReadSingleSamplePortUInt32() == triggerValue) {
                            if (!PowerIsInterrupted)
                                OnPowerInterrupted();
                        }
                        else {
                            if (PowerIsInterrupted)
                                OnPowerRestored();
                        }
                    }
                }
                catch (DaqException daqEx)
                {
                    // The message text picks out a wrong device name, which is reported as a
                    // CustomException carrying ERR_UPS_CONFIG; any other DaqException goes to
                    // ErrorHandler unchanged, which logs it and shows the generic message.
                    if (daqEx.Message.Contains("Device identifier is invalid"))
                        ServiceLocator.Resolve<Services.ErrorService.IErrorService>().ErrorHandler(new Common.CustomException(Resources.Resources.ERR_UPS_CONFIG, daqEx, true));
                    else
                        ServiceLocator.Resolve<Services.ErrorService.IErrorService>().ErrorHandler(daqEx);
                    // There is no retry: monitoring stops after the first DAQ error.
                    monitorRunning = false;
                }
            }
        }

    }
}
