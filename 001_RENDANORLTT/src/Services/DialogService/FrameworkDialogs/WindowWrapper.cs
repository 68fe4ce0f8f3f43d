using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;

namespace RENDANOR.LTT.Services.DialogService.FrameworkDialogs
{
    /// <summary>
    ///     Provides method to get window handle from WPF.
    /// </summary>
    internal class WindowWrapper : System.Windows.Forms.IWin32Window
    {
        /// <summary>
        ///     Initializes a new instance of the WindowWrapper class.
        /// </summary>
        /// <param name="window">The WPF window being wrapped.</param>
        public WindowWrapper(Window window)
        {
            // The handle is read once here; for a window whose handle has not been created yet it
            // is IntPtr.Zero, and the picker then has no owner.
            this.Handle = new WindowInteropHelper(window).Handle;
        }

        /// <summary>
        ///     Gets the handle of the WPF window being wrapped.
        /// </summary>
        public IntPtr Handle { get; private set; }
    }
}
