namespace RENDANOR.LTT.Services.DialogService.FrameworkDialogs
{
    /// <summary>
    /// Save file dialog: the settings of IFileDialog, FileName holds the chosen name.
    /// </summary>
    public interface ISaveFileDialog : IFileDialog
    {
    }
}
