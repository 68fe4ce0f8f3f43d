namespace RENDANOR.LTT.Services.DialogService.FrameworkDialogs
{
    /// <summary>
    ///     Encapsulates a open file dialog box with an MVVM-friendly interface.
    /// </summary>
    public class OpenFileDialog : BaseFileDialog
    {
        /// <summary>
        ///     Initializes a new instance of the OpenFileDialog class.
        /// </summary>
        /// <param name="openFileDialog">The view model for the open file dialog.</param>
        public OpenFileDialog(IOpenFileDialog openFileDialog)
        {
            this.fileDialog = openFileDialog;

            // Multiselect exists only on the open picker; when it is false, FileNames holds a
            // single entry.
            this.concreteFileDialog = new System.Windows.Forms.OpenFileDialog
            {
                AddExtension = openFileDialog.AddExtension,
                CheckFileExists = openFileDialog.CheckFileExists,
                CheckPathExists = openFileDialog.CheckPathExists,
                DefaultExt = openFileDialog.DefaultExt,
                FileName = openFileDialog.FileName,
                Filter = openFileDialog.Filter,
                InitialDirectory = openFileDialog.InitialDirectory,
                Multiselect = openFileDialog.Multiselect,
                Title = openFileDialog.Title
            };
        }

        /// <summary>
        /// FileName is the first selection and FileNames holds all of them, so callers allowing
        /// multiple files should read FileNames.
        /// </summary>
        protected override void UpdateModel()
        {
            ((IOpenFileDialog)this.fileDialog).FileName = ((System.Windows.Forms.OpenFileDialog)this.concreteFileDialog).FileName;
            ((IOpenFileDialog)this.fileDialog).FileNames = ((System.Windows.Forms.OpenFileDialog)this.concreteFileDialog).FileNames;
        }
    }
}
