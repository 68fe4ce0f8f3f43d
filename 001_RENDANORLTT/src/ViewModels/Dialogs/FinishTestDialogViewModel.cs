/*
 * Holds the finish-test dialog options as bindable flags. Only SaveErrorOverview starts as true,
 * and the others default to false.
 */
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.ViewModels.Base;

namespace RENDANOR.LTT.ViewModels.Dialogs
{
    public class FinishTestDialogViewModel : DialogViewModelBase
    {
        public bool ArchiveHistoryFiles { get; set; }
        public bool TransferData { get; set; }
        public bool EmptyTestStations { get; set; }
        public bool SaveErrorOverview { get; set; } = true;
    }
}
