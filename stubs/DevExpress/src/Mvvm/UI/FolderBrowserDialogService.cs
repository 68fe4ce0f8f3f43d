// Stand-in for DevExpress.Mvvm.UI.FolderBrowserDialogService (DevExpress WPF): shows the Windows folder
// browser, starting at StartPath; ResultPath is the chosen folder.
using System.Windows.Forms;

namespace DevExpress.Mvvm.UI
{
    public class FolderBrowserDialogService : IFolderBrowserDialogService
    {
        public string StartPath { get; set; }
        public string ResultPath { get; private set; }

        public bool ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = StartPath ?? "" }) {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return false;
                ResultPath = dialog.SelectedPath;
                return true;
            }
        }
    }
}
