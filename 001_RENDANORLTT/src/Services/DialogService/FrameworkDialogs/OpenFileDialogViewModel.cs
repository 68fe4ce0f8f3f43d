/*
 * Open-file dialog view model that adds a Multiselect flag to the shared file-dialog settings.
 */
namespace RENDANOR.LTT.Services.DialogService.FrameworkDialogs
{
    public class OpenFileDialogViewModel : FileDialogViewModel, IOpenFileDialog, IFileDialog
    {
        public bool Multiselect { get; set; }
    }
}
