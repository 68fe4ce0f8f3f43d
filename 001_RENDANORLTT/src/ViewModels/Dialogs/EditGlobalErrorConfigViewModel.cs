/*
 * Holds the global error limit and its enabled flag, seeded from the constructor arguments and
 * exposed as settable properties for binding. Disposal adds nothing to the base class.
 */
using RENDANOR.LTT.ViewModels.Base;

namespace RENDANOR.LTT.ViewModels.Dialogs
{
    public class EditGlobalErrorConfigViewModel : DialogViewModelBase
    {
        public bool GlobalErrorEnabled { get; set; }
        public int GlobalErrorLimit { get; set; }

        public EditGlobalErrorConfigViewModel(int globalErrorLimit, bool globalErrorEnabled)
        {
            GlobalErrorLimit = globalErrorLimit;
            GlobalErrorEnabled = globalErrorEnabled;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
