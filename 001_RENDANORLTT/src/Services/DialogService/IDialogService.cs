using RENDANOR.LTT.Services.DialogService.FrameworkDialogs;
using RENDANOR.LTT.ViewModels.Base;
using System.Collections.ObjectModel;
using System.Windows;
using System;

namespace RENDANOR.LTT.Services.DialogService
{
    /// <summary>
    /// Simple service interface for launching WPF dialogs (Windows) using MVVM pattern.
    /// </summary>
    public interface IDialogService
    {
        /// <summary>
        /// File name set before a file dialog is shown, to be used as its preset.
        /// </summary>
        string PresetFileName { get; set; }

        /// <summary>
        /// Sets the busy state.
        /// </summary>
        void SetBusyState();

        /// <summary>
        /// Shows modal dialog window.
        /// </summary>
        /// <param name="viewModel">ViewModel associated with dialog window.</param>
        /// <returns>Value of DialogResult boolean.</returns>
        /// <exception cref="InvalidOperationException">Thrown if corresponding IDialog for view cannot be found.</exception>
        bool? ShowDialog(DialogViewModelBase viewModel);

        /// <summary>
        /// Shows modal dialog window.
        /// </summary>
        /// <param name="ownerViewModel">ViewModel associated with parent window.</param>
        /// <param name="viewModel">ViewModel associated with dialog window.</param>
        /// <returns>Value of DialogResult boolean.</returns>
        /// <exception cref="InvalidOperationException">Thrown if corresponding IDialog for view cannot be found.</exception>
        bool? ShowDialog(object ownerViewModel, DialogViewModelBase viewModel, bool disposeOnReturn = true);

        /// <summary>
        /// Shows modal dialog window. Parameter says which window should host the view
        /// </summary>
        /// <typeparam name="T">The window type, which should host the view</typeparam>
        /// <param name="ownerViewModel">ViewModel associated with parent window.</param>
        /// <param name="viewModel">ViewModel associated with dialog window.</param>
        /// <param name="disposeOnReturn">if the viewmodel should be disposed after dialog has been closed.</param>
        /// <returns>Value of DialogResult boolean.</returns>
        /// <exception cref="InvalidOperationException">Thrown if corresponding IDialog for view cannot be found.</exception>
        bool? ShowDialog<T>(object ownerViewModel, DialogViewModelBase viewModel, bool disposeOnReturn = true) where T : Window;

        /// <summary>
        /// Shows modal dialog window with specified window instance.
        /// </summary>
        /// <param name="dialog">Dialog window.</param>
        /// <returns>Value of DialogResult boolean.</returns>
        bool? ShowDialog(Window dialog);

        /// <summary>
        /// Shows modeless dialog window.
        /// </summary>
        /// <param name="viewModel">ViewModel associated with dialog window.</param>
        /// <exception cref="InvalidOperationException">Thrown if corresponding IDialog for view cannot be found.</exception>
        void ShowModelessDialog(DialogViewModelBase viewModel, DialogOptions options = null);

        /// <summary>
        /// Shows modeless dialog window.
        /// </summary>
        /// <param name="viewModel">ViewModel associated with dialog window.</param>
        /// <exception cref="InvalidOperationException">Thrown if corresponding IDialog for view cannot be found.</exception>
        void ShowModelessDialog<T>(DialogViewModelBase viewModel, DialogOptions options = null) where T : Window;

        /// <summary>
        /// Shows an askbox "do you really want..."
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="message"></param>
        /// <param name="cancel">Show cancel button</param>
        /// <returns>true - yes; false - no; null - cancel</returns>
        bool? ShowAskBox(string caption, string message, bool cancel = false);

        /// <summary>
        /// Shows a askbox "do you really want..."
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="header"></param>
        /// <param name="message"></param>
        /// <param name="footer"></param>
        /// <param name="cancel">Show cancel button</param>
        /// <returns>true - yes; false - no; null - cancel</returns>
        bool? ShowAskBox(string caption, string header, string message, string footer, bool cancel = false);

        /// <summary>
        /// Information box that has no answer to return, unlike ShowAskBox.
        /// </summary>
        void ShowMessageBox(string caption, string message);
        /// <summary>
        /// Header and footer variant, matching the four-text form of ShowAskBox.
        /// </summary>
        void ShowMessageBox(string caption, string header, string message, string footer);

        /// <summary>
        /// Shows an error message
        /// </summary>
        /// <param name="message">The messagetext</param>
        void ShowErrorMessage(string message);

        /// <summary>
        /// Shows modal open file dialog window.
        /// </summary>
        /// <param name="openFileDialog">Instance of IOpenFileDialog interface.</param>
        /// <param name="ownerViewModel">ViewModel associated with parent window.</param>
        /// <returns>Value of DialogResult boolean.</returns>
        bool? ShowOpenFileDialog(IOpenFileDialog openFileDialog, object ownerViewModel = null);

        /// <summary>
        /// Shows modal save file dialog window.
        /// </summary>
        /// <param name="saveFileDialog">Instance of ISaveFileDialog interface.</param>
        /// <param name="ownerViewModel">ViewModel associated with parent window.</param>
        /// <returns>Value of DialogResult boolean.</returns>
        bool? ShowSaveFileDialog(ISaveFileDialog saveFileDialog, object ownerViewModel = null);

        /// <summary>
        /// Shows modal folder browser dialog window.
        /// </summary>
        /// <param name="folderBrowserDialog">Instance of IFolderBrowserDialog interface.</param>
        /// <param name="ownerViewModel">ViewModel associated with parent window.</param>
        /// <returns>Value of DialogResult boolean.</returns>
        bool? ShowFolderBrowserDialog(IFolderBrowserDialog folderBrowserDialog, object ownerViewModel = null);

        /// <summary>
        /// All active views in the system
        /// </summary>
        ReadOnlyCollection<FrameworkElement> Views { get; } // Gets a list of all Views that are running in dialogs/windows and are acting as factoty for views

        /// <summary>
        /// For register views in the factory
        /// </summary>
        /// <param name="view">Views that you want to register</param>

        void Register(FrameworkElement view); // Register a view in the factory. The viewmodel can then be used to look for corresponding windows, for example in the WindowsService

        /// <summary>
        /// For unregister views in the factory
        /// </summary>
        /// <param name="view">Views that you want to unregister</param>
        void Unregister(FrameworkElement view); // Unregister a view in the factory.


        // Close persistent dialogs so that the application can shutdown without further warnings (e.g. unsaved data..)
        void ClosePersistentDialogs();
    }

    /// <summary>
    /// Maps a ViewModel type to the window type that hosts it. ShowDialog depends on this mapping
    /// and throws InvalidOperationException when no window can be found.
    /// </summary>
    public interface IWindowViewModelMappings
    {
        /// <summary>
        /// Returns the window type corresponding to the specified ViewModel type.
        /// </summary>
        /// <param name="viewModelType">Type of ViewModel.</param>
        /// <returns>Type of Window.</returns>
        Type GetWindowTypeFromViewModelType(Type viewModelType);
    }
}
