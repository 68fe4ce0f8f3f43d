/*
 * Answers every dialog request without showing any window or touching WPF. Each method that
 * returns bool? gives true, so callers always take the OK or Yes branch. The open-file and
 * folder-browser calls copy PresetFileName into the model passed in, so tests can control the
 * selected path. Registration, busy state and persistent-dialog calls do nothing, and no state is
 * kept apart from PresetFileName.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using RENDANOR.LTT.Services.DialogService.FrameworkDialogs;
using RENDANOR.LTT.ViewModels.Base;
using RENDANOR.LTT.ViewModels.Dialogs;

namespace RENDANOR.LTT.Services.DialogService
{
    /// <summary>
    ///     Mock implementation of the IDialogService to be used at design time.
    /// </summary>
    public class DialogServiceMock : IDialogService
    {
        /// <summary>
        /// Takes the same optional argument as DialogService but stores nothing, so no
        /// view-model-to-window lookup ever happens here.
        /// </summary>
        public DialogServiceMock(IWindowViewModelMappings windowViewModelMappings = null)
        {
        }

        public string PresetFileName { get; set; }

        public void SetBusyState()
        {
            
        }

        /// <summary>
        /// Returns true without reading the view model, so AutoDispose is not set and the model is
        /// not disposed, unlike the same call on DialogService.
        /// </summary>
        public bool? ShowDialog(object ownerViewModel, DialogViewModelBase viewModel, bool disposeOnReturn = true)
        {
            return true;
        }

        public bool? ShowDialog<T>(object ownerViewModel, DialogViewModelBase viewModel, bool disposeOnReturn = true)
            where T : Window
        {
            return true;
        }
        public bool? ShowDialog(Window dialog)
        {
            return true;
        }

        public void ShowModelessDialog(DialogViewModelBase viewModel, DialogOptions options = null)
        {
        }

        public void ShowModelessDialog<T>(DialogViewModelBase viewModel, DialogOptions options = null)
            where T : Window
        {
        }

        public bool? ShowAskBox(string caption, string message, bool cancel = false)
        {
            return true;
        }

        public bool? ShowAskBox(string caption, string header, string message, string footer, bool cancel = false)
        {
            return true;
        }

        public void ShowMessageBox(string caption, string message)
        {
        }

        public void ShowMessageBox(string caption, string header, string message, string footer)
        {
        }

        public void ShowErrorMessage(string message)
        {
        }

        public bool? ShowOpenFileDialog(IOpenFileDialog openFileDialog, object ownerViewModel = null)
        {
            // Overwrites FileName with PresetFileName, which is null if it was never set.
            // FileNames is left as it was.
            openFileDialog.FileName = PresetFileName;
            return true;
        }

        public bool? ShowSaveFileDialog(ISaveFileDialog saveFileDialog, object ownerViewModel = null)
        {
            // Unlike the open-file call, the model is not changed, so FileName keeps whatever the
            // caller put there.
            return true;
        }

        public bool? ShowFolderBrowserDialog(IFolderBrowserDialog folderBrowserDialog, object ownerViewModel = null)
        {
            // Reuses PresetFileName as the folder path, so one property drives both the open-file
            // and folder-browser results.
            folderBrowserDialog.SelectedPath = PresetFileName;
            return true;
        }

        public void Register(FrameworkElement view)
        {
        }

        public void Unregister(FrameworkElement view)
        {
        }

        public ReadOnlyCollection<FrameworkElement> Views
        {
            get
            {
                // Builds a new empty list on each read, so the collection is always empty.
                return new ReadOnlyCollection<FrameworkElement>(new List<FrameworkElement>());
            }
        }

        public void ClosePersistentDialogs()
        {
            
        }

        public bool? ShowDialog(DialogViewModelBase viewModel)
        {
            return true;
        }

        public bool? ShowAskBox(LimitImportInfoViewModel viewModel)
        {
            // Returns true, so callers always see a Yes answer for this view model.
            return true;
        }
    }
}
