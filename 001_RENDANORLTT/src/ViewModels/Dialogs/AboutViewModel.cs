/*
 * Exposes read-only application details for an about dialog. Each getter reads LttApp on every
 * access, so nothing is cached and no change notification is raised, and the license status enum
 * is shown as its ToString text.
 */
using RENDANOR.LTT.ViewModels.Base;

namespace RENDANOR.LTT.ViewModels.Dialogs
{

    public class AboutViewModel : DialogViewModelBase
    {
        public string Version
        {
            get
            {
                return LttApp.Version;
            }
        }


        public string License
        {
            get
            {
                return LttApp.LicenseKey;
            }
        }

        public string LicenseStatus
        {
            get
            {
                return LttApp.LicenseStatus.ToString();
            }
        }

        public string MachineID
        {
            get
            {
                return LttApp.MachineID;
            }
        }
    }
}
