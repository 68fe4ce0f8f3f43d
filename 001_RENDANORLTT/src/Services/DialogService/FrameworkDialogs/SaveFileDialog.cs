namespace RENDANOR.LTT.Services.DialogService.FrameworkDialogs
{
    /// <summary>
    ///     Encapsulates a save file dialog box with an MVVM-friendly interface.
    /// </summary>
    public class SaveFileDialog : BaseFileDialog
    {
        /// <summary>
        ///     Initializes a new instance of the SaveFileDialog class.
        /// </summary>
        /// <param name="saveFileDialog">The view model for the save file dialog.</param>
        public SaveFileDialog(ISaveFileDialog saveFileDialog)
        {
            this.fileDialog = saveFileDialog;

            // Settings are copied once, so later changes to the model are not seen.
            // CheckFileExists defaults to true in FileDialogViewModel, which makes the save picker
            // accept only existing files unless the caller clears it.
            this.concreteFileDialog = new System.Windows.Forms.SaveFileDialog
            {
                AddExtension = saveFileDialog.AddExtension,
                CheckFileExists = saveFileDialog.CheckFileExists,
                CheckPathExists = saveFileDialog.CheckPathExists,
                DefaultExt = saveFileDialog.DefaultExt,
                FileName = saveFileDialog.FileName,
                Filter = saveFileDialog.Filter,
                InitialDirectory = saveFileDialog.InitialDirectory,
                Title = saveFileDialog.Title
            };
        }

        /// <summary>
        /// Both names are copied back; for a save picker FileNames holds the single chosen name.
        /// </summary>
        protected override void UpdateModel()
        {
            ((ISaveFileDialog)this.fileDialog).FileName = ((System.Windows.Forms.SaveFileDialog)this.concreteFileDialog).FileName;
            ((ISaveFileDialog)this.fileDialog).FileNames = ((System.Windows.Forms.SaveFileDialog)this.concreteFileDialog).FileNames;
        }
    }
}
