namespace RENDANOR.LTT.Services.DialogService.FrameworkDialogs
{
    /// <summary>
    ///     Encapsulates a folder browser dialog box with an MVVM-friendly interface.
    /// </summary>
    public class FolderBrowserDialog : BaseFileDialog
    {
        /// <summary>
        ///     Initializes a new instance of the FolderBrowserDialog class.
        /// </summary>
        /// <param name="folderBrowserDialog">The view model for the folder browser dialog.</param>
        public FolderBrowserDialog(IFolderBrowserDialog folderBrowserDialog)
        {
            this.fileDialog = folderBrowserDialog;

            // Only these three settings reach the folder picker; inherited settings such as Filter
            // and Title are not used.
            this.concreteFileDialog = new System.Windows.Forms.FolderBrowserDialog
            {
                Description = folderBrowserDialog.Description,
                SelectedPath = folderBrowserDialog.SelectedPath,
                ShowNewFolderButton = folderBrowserDialog.ShowNewFolderButton
            };
        }

        /// <summary>
        /// Only the path is returned; after a cancel it is the path the picker started with.
        /// </summary>
        protected override void UpdateModel()
        {
            ((IFolderBrowserDialog)this.fileDialog).SelectedPath = ((System.Windows.Forms.FolderBrowserDialog)this.concreteFileDialog).SelectedPath;
        }
    }
}
