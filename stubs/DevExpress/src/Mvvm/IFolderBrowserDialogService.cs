// Stand-in for DevExpress.Mvvm.IFolderBrowserDialogService (DevExpress MVVM Framework): asks the user for a
// folder.
namespace DevExpress.Mvvm
{
    public interface IFolderBrowserDialogService
    {
        string StartPath { get; set; }
        string ResultPath { get; }
        bool ShowDialog();
    }
}
