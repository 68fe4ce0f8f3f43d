namespace RENDANOR.LTT.Services.DialogService
{
    /// <summary>
    /// Defaults are modal, closed on close, and not shown on creation. IsInitiallyVisible only
    /// matters the first time a modeless window is created.
    /// </summary>
    public class DialogOptions
    {
        /// <summary>
        /// Gets / sets whether the dialog is modal.  Ignored if HideWhenClose is true.
        /// A modeless window is achieved by setting HideWhenClosed and IsInitiallyVisible to true with
        /// WindowStartupLocation = WindowStartupLocation.CenterOwner.
        /// </summary>
        public bool IsModal { get; set; }
        /// <summary>
        /// Gets / sets whether to hide the dialog when it's closed, instead of closing it.
        /// </summary>
        public bool HideWhenClosed { get; set; }
        /// <summary>
        /// Gets / sets whether the dialog is visible when it's first loaded.
        /// </summary>
        public bool IsInitiallyVisible { get; set; }
        /// <summary>
        /// Initializes the DialogOptions object with default values. Does not hide modeless or visible.
        /// </summary>
        public DialogOptions()
        {
            IsModal = true;
            HideWhenClosed = false;
            IsInitiallyVisible = false;
        }
    }
}
