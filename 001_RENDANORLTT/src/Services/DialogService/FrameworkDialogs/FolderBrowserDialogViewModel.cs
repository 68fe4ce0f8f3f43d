namespace RENDANOR.LTT.Services.DialogService.FrameworkDialogs
{
    /// <summary>
    ///     Represents an input/output class for a view model to a folder browser dialog service.
    /// </summary>
    public class FolderBrowserDialogViewModel : FileDialogViewModel, IFolderBrowserDialog
    {
        /// <summary>
        /// Gets or sets the descriptive text displayed above the tree view control in the dialog box.
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Gets or sets the path selected by the user.
        /// </summary>
        public string SelectedPath { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the New Folder button appears in the folder browser dialog box.
        /// </summary>
        public bool ShowNewFolderButton { get; set; }
    }
}
