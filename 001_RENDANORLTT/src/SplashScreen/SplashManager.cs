/*
 * Runs a splash window on its own STA thread with its own dispatcher loop, so the main thread can
 * keep starting up. StartSplash spawns the thread, which builds the view and view model and
 * signals Loaded once the window has loaded. SetMessage and StopSplash hand their work to that
 * thread's dispatcher. Closing the window shuts the dispatcher down, which ends the thread and
 * clears the shared fields.
 */
#region usings

using System;
using System.Threading;
using System.Windows;

#endregion

namespace RENDANOR.LTT.SplashScreen
{
    public static class SplashManager
    {
        private static Thread splashThread = null;
        private static Window splashWindow = null;
        private static SplashViewModel splashVM = null;
        /// <summary>
        /// Set when the splash window fires Loaded. Because it is auto-reset, one waiting caller is
        /// released and the event resets itself.
        /// </summary>
        public static AutoResetEvent Loaded = new AutoResetEvent(false);

        public static void StartSplash(string version)
        {
            if (splashWindow == null)
            {
                splashThread = new Thread(SplashScreenThread);
                splashThread.Name = "SplashScreen";
                // WPF windows must be created on a single-threaded apartment thread.
                splashThread.SetApartmentState(ApartmentState.STA);
                // Background thread, so a splash that is never closed does not keep the process
                // alive.
                splashThread.IsBackground = true;
                splashThread.Start(version);
            }
        }

        public static void StopSplash()
        {
            if (splashWindow != null && splashVM != null)
            {
                try
                {
                    if (splashWindow.Dispatcher.Thread.IsAlive) splashWindow.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, (Action) (() => { splashVM.Close(); }));
                }
                catch (Exception){ }
            }
        }

        public static void SetMessage(string msg)
        {
            if (splashWindow != null && splashVM != null)
            {
                // Send-priority Invoke runs synchronously on the splash thread, so the caller
                // blocks until the message is set. Before that thread has created the window, the
                // call does nothing.
                splashWindow.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, (Action)(() => { splashVM.Message = msg; }));
            }

        }

        private static void SplashScreenThread(object arg)
        {
            splashWindow = new SplashView();
            splashVM = new SplashViewModel();
            splashVM.Version = arg as string;
            splashVM.CloseDialog = new SplashViewModel.CloseDelegate(() => splashWindow.Close());
            splashWindow.DataContext = splashVM;
            splashWindow.Closed += SplashWindowClosed;
            splashWindow.Loaded += SplashWindowLoaded;
            splashWindow.Show();
            // Pumps messages until SplashWindowClosed shuts the dispatcher down. Only then are the
            // fields cleared, so StartSplash can create a new splash.
            System.Windows.Threading.Dispatcher.Run();
            splashWindow = null;
            splashVM = null;
        }

        private static void SplashWindowClosed(object sender, EventArgs e)
        {
            splashWindow.Dispatcher.InvokeShutdown();

        }

        private static void SplashWindowLoaded(object sender, RoutedEventArgs e)
        {
            Loaded.Set();
        }
    }
}
