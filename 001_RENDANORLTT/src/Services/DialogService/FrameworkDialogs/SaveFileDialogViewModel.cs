namespace RENDANOR.LTT.Services.DialogService.FrameworkDialogs
{
    /// <summary>
    ///     Represents an input/output class for a view model to a save file dialog service.
    /// </summary>
    public class SaveFileDialogViewModel : FileDialogViewModel, ISaveFileDialog
    {
    }
}
