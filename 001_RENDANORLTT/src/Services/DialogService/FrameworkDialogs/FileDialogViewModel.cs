namespace RENDANOR.LTT.Services.DialogService.FrameworkDialogs
{
    /// <summary>
    ///     Base class for the file dialogs.
    /// </summary>
    public abstract class FileDialogViewModel : IFileDialog
    {
        #region Constructors
        /// <summary>
        ///     Initializes a new instance of the FileDialog class.
        /// </summary>
        public FileDialogViewModel()
        {
            // Both existence checks are on by default. Strings start empty rather than null, so
            // the pickers never receive null settings.
            this.AddExtension = true;
            this.CheckFileExists = true;
            this.CheckPathExists = true;
            this.DefaultExt = string.Empty;
            this.FileName = string.Empty;
            // This holds one empty entry, not an empty array, so FileNames.Length is 1 before any
            // picker has run.
            this.FileNames = new[] { string.Empty };
            this.Filter = string.Empty;
            this.InitialDirectory = string.Empty;
            this.Title = string.Empty;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets a value indicating whether the dialog box automatically adds an extension to a file name if the user omits an extension.
        /// </summary>
        /// <value><c>true</c> if add extension; otherwise, <c>false</c>.</value>
        public bool AddExtension { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the dialog box displays a warning if the user specifies a file name that does not exist.
        /// </summary>
        /// <value><c>true</c> if check file exists; otherwise, <c>false</c>.</value>
        public bool CheckFileExists { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the dialog box displays a warning if the user specifies a path that does not exist.
        /// </summary>
        /// <value><c>true</c> if check path exists; otherwise, <c>false</c>.</value>
        public bool CheckPathExists { get; set; }
        /// <summary>
        /// Gets or sets the default extension string.
        /// </summary>
        /// <value>The default extension.</value>
        public string DefaultExt { get; set; }
        /// <summary>
        /// Gets or sets the file name.
        /// </summary>
        /// <value>The filename for the selected file.</value>
        public string FileName { get; set; }
        /// <summary>
        /// Gets or sets the filenames if Multiselect of this instance is set to <c>true</c>.
        /// </summary>
        /// <value>The filenames of the selected files.</value>
        public string[] FileNames { get; set; }
        /// <summary>
        /// Gets or sets the current file name filter string, which determines the choices that appear in the 
        /// "Save as file type" or "Files of type" box in the dialog.
        /// </summary>
        /// <value>The file name filter.</value>
        public string Filter { get; set; }
        /// <summary>
        /// Gets or sets the initial directory that is displayed by the dialog FileDialog.
        /// </summary>
        /// <value>The initial directory.</value>
        public string InitialDirectory { get; set; }
        /// <summary>
        /// Gets or sets the dialog box title.
        /// </summary>
        /// <value>The dialog title.</value>
        public string Title { get; set; }
        #endregion
    }
}
