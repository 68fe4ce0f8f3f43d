/*
 * Defines settable option sets for file, open-file and folder-browser dialogs, so dialogs can be
 * configured through interfaces; the open-file and folder-browser variants both extend the shared
 * file-dialog base.
 */
using System.ComponentModel;

namespace RENDANOR.LTT.Services.DialogService.FrameworkDialogs
{
    /// <summary>
    /// Base file dialog interface.
    /// </summary>
    public interface IFileDialog
    {
        bool AddExtension{get;set;}
        bool CheckFileExists{get;set;}
        bool CheckPathExists{get;set;}
        string DefaultExt{get;set;}
        string FileName{get;set;}
        string[] FileNames{get;set;}
        string Filter{get;set;}
        string InitialDirectory{get;set;}
        string Title{get;set;}
    }

    /// <summary>
    /// Open file dialog.
    /// </summary>
    public interface IOpenFileDialog : IFileDialog
    {
        /// <summary>
        /// Multiselect appears only on the open-file variant, next to the FileNames array it
        /// inherits from the base.
        /// </summary>
        bool Multiselect{get;set;}
    }

    /// <summary>
    /// Folder browser dialog.
    /// </summary>
    public interface IFolderBrowserDialog : IFileDialog
    {
        string Description{get;set;}
        string SelectedPath{get;set;}
        bool ShowNewFolderButton { get; set; }
    }
}
