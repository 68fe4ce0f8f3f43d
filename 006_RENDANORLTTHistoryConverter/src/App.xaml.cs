/*
 * Starts the application by logging the assembly version and the current culture, then hooks
 * unhandled UI-thread exceptions so they go to an error dialog instead of ending the process. It
 * builds the main window and gives it a MainViewModel as its data context. Closing that window
 * shuts the whole application down, so no other open window keeps the process alive.
 */
using RENDANOR.LTT.HistoryConverter.ErrorService;
using RENDANOR.LTT.HistoryConverter.ViewModels;
using Microsoft.Win32;
using NLog;
using System;
using System.Globalization;
using System.Reflection;
using System.Windows;

namespace RENDANOR.LTT.HistoryConverter
{
   /// <summary>
   /// Interaction logic for App.xaml
   /// </summary>
   public partial class App : Application
   {
       private Logger AppLog = LogManager.GetLogger("ltt.histconv");

      protected override void OnStartup(StartupEventArgs e)
      {
         AppLog.Info("Program started");
         // App version
         var appVersion = Assembly.GetExecutingAssembly().GetName().Version;
         var version = appVersion.ToString();

         AppLog.Info("Version: " + version);
         AppLog.Info("Culture: " + CultureInfo.CurrentCulture?.ToString());

         DispatcherUnhandledException += App_DispatcherUnhandledException;

          // Create main application window
          MainWindow mainWindow = new MainWindow();
          mainWindow.Title = "LTT History Converter " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
          MainViewModel viewModel = new MainViewModel(mainWindow);
          mainWindow.DataContext = viewModel;
          // Current.Shutdown in the handler ends the process even if other windows, such as
          // dialogs, are still open.
          mainWindow.Closing += window_Closing;
          mainWindow.Show();

      }

       void window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
       {
           AppLog.Info("Program closed");
           // Window is closing so end the program (Application.Shutdown)
           Current.Shutdown();
       }

       private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
       {
           HisConvErrorHandler handler = new HisConvErrorHandler();
           handler.LogAndShowException(e.Exception);
           // Marking the exception handled keeps the dispatcher loop running, so the program goes
           // on after the error is logged and shown.
           e.Handled = true;
       }
   }
}
