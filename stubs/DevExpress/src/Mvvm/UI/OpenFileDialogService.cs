// Stand-in for DevExpress.Mvvm.UI.OpenFileDialogService (DevExpress WPF): the open-file dialog service,
// with the settings the parts use.
namespace DevExpress.Mvvm.UI
{
    public class OpenFileDialogService : IFileDialogServiceBase
    {
        public string InitialDirectory { get; set; }
    }
}
