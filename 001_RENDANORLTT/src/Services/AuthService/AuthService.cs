using System;
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Services.DialogService;

namespace RENDANOR.LTT.Services.AuthService
{
    /// <summary>
    /// Logins and privileges. Advanced security is on when the user configuration file exists:
    /// users log in with their Windows account (WindowsLoginView) and get the privileges of their
    /// role. Without it everyone works as the master user and every privilege is granted. While
    /// the configuration has no user manager, the administrator password (SimpleLoginView) logs in
    /// the master user, so the users can be set up.
    /// </summary>
    public class AuthService : IAuthService
    {
        private static readonly User masterUser = new User { Name = UserManager.MasterUser, Role = UserManager.MasterRole };
        private static readonly User noUser = new User { Name = "", Role = "" };

        private readonly IDialogService dialogService;
        private User loggedInUser = noUser;

        public AuthService(IDialogService dialogService)
        {
            this.dialogService = dialogService;
            LoadConfiguration();
        }

        public UserManager Manager { get; private set; }

        public UserConfig Configuration { get; private set; }

        public event EventHandler UserChanged;

        public bool IsAdvSecurityEnabled { get; private set; }

        public User LoggedInUser
        {
            get => loggedInUser;
            private set
            {
                loggedInUser = value;
                UserChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool CheckPrivilege(UserPrivileges privilege)
        {
            if (!IsAdvSecurityEnabled)
                return true;
            return Configuration.UserHasPrivilege(LoggedInUser, privilege);
        }

        /// <summary>
        /// Returns true when a user is logged in afterwards; a refused login leaves nobody logged
        /// in.
        /// </summary>
        public bool Login()
        {
            if (!IsAdvSecurityEnabled)
            {
                LoggedInUser = masterUser;
                return true;
            }
            if (!UserManager.HasUserManager(Configuration))
            {
                if (dialogService.ShowDialog(new SimpleLoginView { Title = Resources.Resources.TXT_ENTER_ADMIN_PASSWORD }) != true)
                    return false;
                LoggedInUser = masterUser;
                return true;
            }

            var vm = new WindowsLoginViewModel { DisplayName = Resources.Resources.TXT_LOGIN };
            if (dialogService.ShowDialog(vm) != true)
                return false;
            User user = Configuration.Users.FirstOrDefault(x => string.Equals(x.Name, vm.Username, StringComparison.OrdinalIgnoreCase));
            if (user == null)
            {
                dialogService.ShowErrorMessage(Resources.Resources.TXT_USER_NOT_DEFINED);
                return false;
            }
            if (!ValidateWindowsCredentials(vm.Username, vm.Password))
            {
                dialogService.ShowErrorMessage(Resources.Resources.TXT_INVALID_PASSWORD);
                return false;
            }
            LoggedInUser = user;
            return true;
        }

        public void Logout()
        {
            LoggedInUser = noUser;
        }

        /// <summary>
        /// Ends what a login granted: with advanced security nobody stays logged in.
        /// </summary>
        public void Reset()
        {
            if (IsAdvSecurityEnabled)
                Logout();
        }

        /// <summary>
        /// Reads the user configuration. If it has no user manager yet, the first administrator is
        /// picked from the machine's users and gets a role with every privilege.
        /// </summary>
        public void LoadConfiguration()
        {
            string path = UserManager.UserConfigPath;
            IsAdvSecurityEnabled = File.Exists(path);
            Configuration = IsAdvSecurityEnabled ? GlobalConfig.Load<UserConfig>(path, false) : new UserConfig();
            Configuration.UpdatePrivileges();
            Manager = new UserManager(Configuration, path);

            if (IsAdvSecurityEnabled && !UserManager.HasUserManager(Configuration))
            {
                var vm = new SelectAdminViewModel(GetAllUsersAsync().Result);
                if (dialogService.ShowDialog(vm) == true && !string.IsNullOrEmpty(vm.SelectedUser))
                {
                    var adminRole = new Role(UserManager.MasterRole);
                    adminRole.Privileges.ForEach(x => x.Value = true);
                    Configuration.Roles.RemoveAll(x => x.Name == adminRole.Name);
                    Configuration.Roles.Add(adminRole);
                    Configuration.Users.RemoveAll(x => x.Name == vm.SelectedUser);
                    Configuration.Users.Add(new User { Name = vm.SelectedUser, Role = adminRole.Name });
                    Manager.SaveUserConfig();
                }
            }
            // The logged-in user keeps the role the loaded configuration gives him.
            if (loggedInUser != masterUser && loggedInUser != noUser)
            {
                LoggedInUser = Configuration.Users.FirstOrDefault(x => x.Name == loggedInUser.Name) ?? noUser;
            }
        }

        /// <summary>
        /// Names of the local machine's user accounts.
        /// </summary>
        public Task<IList<string>> GetAllUsersAsync()
        {
            return Task.Run<IList<string>>(() =>
            {
                using (var context = new PrincipalContext(ContextType.Machine))
                using (var searcher = new PrincipalSearcher(new UserPrincipal(context)))
                {
                    return searcher.FindAll().Select(x => x.SamAccountName).OrderBy(x => x).ToList();
                }
            });
        }

        private static bool ValidateWindowsCredentials(string userName, string password)
        {
            using (var context = new PrincipalContext(ContextType.Machine))
            {
                return context.ValidateCredentials(userName, password ?? "");
            }
        }
    }
}
