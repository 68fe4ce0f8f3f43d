using System;
using System.Windows;
using System.Windows.Forms;

namespace RENDANOR.LTT.Services.DialogService.FrameworkDialogs
{
    /// <summary>
    ///     Encapsulates common dialog box functionality into an MVVM-friendly interface.
    /// </summary>
    public abstract class BaseFileDialog : IDisposable
    {
        #region Fields
        /// <summary>
        ///     Holds the view model file dialog providing the input.
        /// </summary>
        protected IFileDialog fileDialog;
        /// <summary>
        ///     Holds the concrete file dialog that will be doing all the work.
        /// </summary>
        protected CommonDialog concreteFileDialog;
        #endregion

        /// <summary>
        ///     Updates the file dialog viewmodel with selections from the user. This method gets called after the dialog
        ///     has been closed.
        /// </summary>
        protected abstract void UpdateModel();

        #region Methods

        /// <summary>
        ///     Handles the event that displays the dialog.
        /// </summary>
        /// <param name="parent">Parent window to handle modality.</param>
        /// <returns>True if user clicks OK / Yes.</returns>
        public bool? ShowDialog(Window parent)
        {
            // A null parent shows the picker unowned; otherwise the wrapper passes the WPF window
            // handle so the picker is modal to that window.
            DialogResult result = this.concreteFileDialog.ShowDialog(parent == null ? null : new WindowWrapper(parent));
            // The model is updated whatever the result; after a cancel it receives the picker's
            // current values, normally the ones it started with.
            this.UpdateModel();
            // OK and Yes map to true, Cancel and No to false, and any other result to null.
            if (result == DialogResult.OK || result == DialogResult.Yes)
            {
                return true;
            }
            else if (result == DialogResult.Cancel || result == DialogResult.No)
            {
                return false;
            }
            return null;
        }
        #endregion

        #region IDispose implementation

        /// <summary>
        ///     Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Destructor for this class.
        /// </summary>
        ~BaseFileDialog()
        {
            // The finalizer passes false, so the WinForms dialog is released only by an explicit
            // Dispose.
            this.Dispose(false);
        }

        /// <summary>
        ///     Handles the logic to dispose of member objects when Dispose called explicitly or by GC.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Nulling the field makes a second Dispose call do nothing.
            if (disposing)
            {
                if (this.concreteFileDialog != null)
                {
                    this.concreteFileDialog.Dispose();
                    this.concreteFileDialog = null;
                }
            }
        }
        #endregion
    }
}
