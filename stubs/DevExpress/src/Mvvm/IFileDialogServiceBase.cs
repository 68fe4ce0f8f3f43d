// Stand-in for DevExpress.Mvvm.IFileDialogServiceBase (DevExpress MVVM Framework): common settings of the
// file dialog services.
namespace DevExpress.Mvvm
{
    public interface IFileDialogServiceBase
    {
        string InitialDirectory { get; set; }
    }
}
