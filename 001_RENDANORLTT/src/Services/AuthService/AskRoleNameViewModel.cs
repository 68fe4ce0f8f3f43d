using RENDANOR.LTT.ViewModels.Base;

namespace RENDANOR.LTT.Services.AuthService
{
    /// <summary>
    /// Asks for the name of a new role (user management's AddRole).
    /// </summary>
    public class AskRoleNameViewModel : DialogViewModelBase
    {
        public AskRoleNameViewModel()
        {
            DisplayName = Resources.Resources.TXT_ENTER_ROLE_NAME;
        }

        public string NewRoleName { get; set; }
    }
}
