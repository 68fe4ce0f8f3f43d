/*
 * Shows the wait cursor until the UI thread becomes idle. SetBusyState sets the override cursor
 * and starts a one-second DispatcherTimer at ApplicationIdle priority, and its first tick clears
 * the cursor and stops the timer.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace RENDANOR.LTT.HistoryConverter
{
   public class MouseBusyHelper
   {
      private bool IsBusy;

      public void SetBusyState()
      {
         SetBusyState(true);
      }

      private void SetBusyState(bool busy)
      {
         // A repeated call while already busy does nothing, so only one timer is started.
         if (busy != IsBusy)
         {
            IsBusy = busy;
            Mouse.OverrideCursor = busy ? Cursors.Wait : null;

            if (IsBusy)
            {
               // This constructor starts the timer at once; its idle priority holds the tick back
               // until queued UI work is done.
               new DispatcherTimer(TimeSpan.FromSeconds(1),
                           DispatcherPriority.ApplicationIdle, new EventHandler(idleTimer),
                           Application.Current.Dispatcher);
            }
         }
      }
      private void idleTimer(object sender, EventArgs e)
      {
         if (sender is DispatcherTimer timer)
         {
            SetBusyState(false);
            timer.Stop();
         }
      }
   }
}
