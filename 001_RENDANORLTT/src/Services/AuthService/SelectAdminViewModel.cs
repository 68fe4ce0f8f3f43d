using System.Collections.Generic;
using RENDANOR.LTT.ViewModels.Base;

namespace RENDANOR.LTT.Services.AuthService
{
    /// <summary>
    /// Picks the user who becomes the first administrator, from the machine's users.
    /// </summary>
    public class SelectAdminViewModel : DialogViewModelBase
    {
        public SelectAdminViewModel(IList<string> availableUsers)
        {
            DisplayName = Resources.Resources.TXT_INITIAL_ADMIN_SELECTION;
            AvailableUsers = availableUsers;
        }

        public string Text => Resources.Resources.TXT_INITIAL_ADMIN_SELECTION_TEXT;

        public IList<string> AvailableUsers { get; }

        public string SelectedUser { get; set; }
    }
}
