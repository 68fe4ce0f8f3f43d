using System;
using System.Threading.Tasks;
using System.Diagnostics;
using NLog;

namespace RENDANOR.LTT
{
    /// <summary>
    /// Periodically logs CPU and memory of the current process to the "ltt.memwatch" logger.
    /// </summary>
    public class ProcessLogger
    {


        public class ProcessInfo
        {
            public double CpuInPercent { get; set; }
            public long PrivateMemoryInBytes { get; set; }
            public long WorkingSetInBytes { get; set; }
        }

        private Process _process = Process.GetCurrentProcess();
        private System.Threading.CancellationTokenSource _cancelToken = new System.Threading.CancellationTokenSource();
        private System.Threading.Tasks.Task _task;
        private DateTime _lastMonitorTime;
        private TimeSpan _oldCPUTime;
        private TimeSpan _initialCpuTime;
        private Logger _logger;

        /// <summary>
        /// CPU time is measured from construction on, so the first sample covers the span since
        /// then.
        /// </summary>
        public ProcessLogger()
        {
            _lastMonitorTime = DateTime.UtcNow;
            _oldCPUTime = new TimeSpan(0);
            _initialCpuTime = _process.TotalProcessorTime;
            _logger = LogManager.GetLogger("ltt.memwatch");
        }

        public async Task StartAsync(int intervalInSeconds)
        {
            if (_task == null)
            {
                // The loop runs synchronously inside this task, so the returned task finishes only
                // when logging stops.
                _task = Task.Run(() => { RunAsync(intervalInSeconds); }, _cancelToken.Token);
                await _task;
            }
            else
            {
                throw new InvalidOperationException("You are not allowed to start more than one thread at a time. Call StopAsync() first.");
            }
        }

        /// <summary>
        /// Only signals cancellation; the loop sees it after its current sleep, so up to one
        /// interval can pass.
        /// </summary>
        public void StopAsync()
        {
            if (_task != null)
            {
                _cancelToken.Cancel();
                _task = null;
                // Cleared logger means this instance cannot log again after stopping.
                _logger = null;
            }
        }

        public ProcessInfo GetProcessInfo()
        {
            Process process = Process.GetCurrentProcess();
            TimeSpan currentCpuTime = process.TotalProcessorTime - _initialCpuTime;
            // Share of all cores used since the previous call, e.g. 0.5 s of CPU over 1 s on 4
            // cores gives 0.125, reported as 12.5 %.
            double cpuPercent = (currentCpuTime - _oldCPUTime).TotalSeconds / (Environment.ProcessorCount * DateTime.UtcNow.Subtract(_lastMonitorTime).TotalSeconds);
            // Each call resets the baseline, so calls from outside shift the next logged sample.
            _lastMonitorTime = DateTime.UtcNow;
            _oldCPUTime = currentCpuTime;


            var info = new ProcessInfo()
            {
                CpuInPercent = cpuPercent * 100,
                PrivateMemoryInBytes = process.PrivateMemorySize64,
                WorkingSetInBytes = process.WorkingSet64
            };

            return info;
        }

        private void RunAsync(int intervalInSeconds)
        {

            Process _process = Process.GetCurrentProcess();
            while (true)
            {
                ProcessInfo process = GetProcessInfo();

                _logger.Info("CPU: {0:F2} %", process.CpuInPercent);
                _logger.Info("Private Memory: {0:F2} MB", process.PrivateMemoryInBytes / 1024d / 1024d);
                _logger.Info("Working Set: {0:F2} MB", process.WorkingSetInBytes / 1024d / 1024d);

                System.Threading.Thread.Sleep(intervalInSeconds * 1000);
                // Checked after logging, so at least one sample is always written, and after the
                // sleep, as stopping clears the logger.
                if (_cancelToken.IsCancellationRequested) break;
            }
        }
    }
}
