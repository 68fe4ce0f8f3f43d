/*
 * Backs a user-and-role editor that works on copies of the auth service's UserConfig and writes
 * them back only on Apply. The constructor copies users and roles, then loads the known account
 * names in the background to fill AvailableUsers. Commands add or remove entries in the copied
 * collections, export the manager's configuration to a timestamped file on the desktop, or import
 * one and recopy from it. OnApply first strips unusable users, then saves only if some user holds
 * a role granting user management.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using RENDANOR.LTT.Commands;
using RENDANOR.LTT.Resources;
using RENDANOR.LTT.ViewModels.Base;

namespace RENDANOR.LTT.Services.AuthService
{
    public class UserManagementViewModel : DialogViewModelBase
    {
        private bool _isBusy;

        private IList<string> _availableUsers;
        private UserConfig _userConfig;
        private UserManager _userManager;

        private ICommand _addUserCommand;
        private ICommand _deleteUserCommand;
        private ICommand _addRoleCommand;
        private ICommand _deleteRoleCommand;
        private ICommand _exportConfigCommand;
        private ICommand _importConfigCommand;

        public bool IsBusy
        {
            get { return _isBusy; }
            private set { SetProperty(ref _isBusy, value, "IsBusy"); }
        }

        public ObservableCollection<User> Users { get; set; }

        public IList<string> AvailableUsers
        {
            // Recomputed on each read: names already used by a user are filtered out, e.g. loaded
            // [a, b, c] with one user named b gives [a, c]; null until the background load
            // completes.
            get { return _availableUsers != null ? _availableUsers.Where(x => !Users.Select(y => y.Name).Any(z => z == x)).ToList() : null; }
            set { SetProperty(ref _availableUsers, value, "AvailableUsers"); }
        }

        public User CurrentUser { get; set; }

        public ObservableCollection<Role> Roles { get; set; }
        /// <summary>
        /// Rebuilt from Roles on every read, so it reflects roles added or removed since the last
        /// read.
        /// </summary>
        public List<string> RoleNames { get { return Roles.Select(x => x.Name).ToList(); } }

        public Role CurrentRole { get; set; }

        private bool IsValidConfiguration
        {
            get
            {
                // True when at least one role has the AllowUserManagement privilege set to true
                // and at least one user is assigned that role by exact name; it calls Role.Equals
                // on each user checked, so users without a role must be removed first.
                return Roles.Any(x => x.Privileges.Any(y => y.Name.Equals(UserPrivileges.AllowUserManagement) && y.Value) && Users.Any(z => z.Role.Equals(x.Name)));
            }
        }

        public UserManagementViewModel()
        {
            DisplayName = Resources.Resources.TXT_USER_MANAGEMENT;

            _userManager = ServiceLocator.Resolve<IAuthService>().Manager;
            _userConfig = ServiceLocator.Resolve<IAuthService>().Configuration;

            CopyUsersAndRoles();

            IsBusy = true;

            // If the lookup faults, reading Result throws inside the continuation after IsBusy has
            // been cleared, leaving AvailableUsers null.
            ServiceLocator.Resolve<IAuthService>().GetAllUsersAsync().ContinueWith(task =>
                {
                    IsBusy = false;

                    AvailableUsers = task.Result;
                });
        }

        #region Commands

        #region AddUserCommand

        public ICommand AddUserCommand
        {
            get
            {
                // Each command is created on first read and reused afterwards; its command
                // parameter is ignored.
                if (_addUserCommand == null)
                {
                    _addUserCommand = new DelegateCommand(x => { AddUser(); });
                }

                return _addUserCommand;
            }
        }

        private void AddUser()
        {
            // Adds a blank user for the grid to fill in; one left without a name or role is
            // removed on Apply.
            Users.Add(new User());
        }

        #endregion

        #region DeleteUserCommand

        public ICommand DeleteUserCommand
        {
            get
            {
                if (_deleteUserCommand == null)
                {
                    _deleteUserCommand = new DelegateCommand(x => { DeleteUser(); });
                }

                return _deleteUserCommand;
            }
        }

        private void DeleteUser()
        {
            // With no selection the command does nothing.
            if (CurrentUser != null)
            {
                Users.Remove(CurrentUser);
            }
        }

        #endregion

        #region AddRoleCommand

        public ICommand AddRoleCommand
        {
            get
            {
                if (_addRoleCommand == null)
                {
                    _addRoleCommand = new DelegateCommand(x => { AddRole(); });
                }

                return _addRoleCommand;
            }
        }

        private void AddRole()
        {
            AskRoleNameViewModel wizard = new AskRoleNameViewModel();

            // A cancelled or closed naming dialog adds nothing.
            if (DialogService.ShowDialog(this, wizard, true) == true)
            {
                string roleName = wizard.NewRoleName;

                // Names are compared exactly, so "Admin" and "admin" count as different roles.
                if (Roles.Any(x => x.Name == roleName))
                {
                    DialogService.ShowMessageBox(Resources.Resources.TXT_USER_MANAGEMENT, Resources.Resources.TXT_DUPLICATE_ROLE_NAME);
                    return;
                }

                Roles.Add(new Role(roleName));
            }
        }

        #endregion

        #region DeleteRoleCommand

        public ICommand DeleteRoleCommand
        {
            get
            {
                if (_deleteRoleCommand == null)
                {
                    _deleteRoleCommand = new DelegateCommand(x => { DeleteRole(); });
                }

                return _deleteRoleCommand;
            }
        }

        private void DeleteRole()
        {
            if (CurrentRole != null)
            {
                // A role still assigned to any user cannot be deleted; that user must be moved or
                // deleted first.
                if (Users.Any(x => x.Role == CurrentRole.Name))
                {
                    DialogService.ShowErrorMessage(Resources.Resources.TXT_ROLE_DEL_NOT_ALLOWED);
                    return;
                }

                Roles.Remove(CurrentRole);
                // Cleared so the removed role is not left as the selection for a later delete.
                CurrentRole = null;
            }
        }

        #endregion

        #region ExportConfigCommand

        public ICommand ExportConfigCommand
        {
            get
            {
                if (_exportConfigCommand == null)
                {
                    _exportConfigCommand = new DelegateCommand(x => { ExportConfig(); });
                }

                return _exportConfigCommand;
            }
        }

        private void ExportConfig()
        {
            DateTime cuttent = DateTime.Now;
            // CreateDirectory does nothing if the folder already exists, so repeated exports reuse
            // it.
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\LTT_UserConfigs\\";
            System.IO.Directory.CreateDirectory(folderPath);
            // File name is "UserConfig " plus the local time as yyyyMMdd__HHmmss, each field after
            // the year zero-padded to two digits and the hour in 24-hour form, e.g. 9:05:03 gives
            // 090503.
            string ConfigFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\LTT_UserConfigs\\UserConfig" +
                $" {cuttent.Year}{string.Format("{0:00}", cuttent.Month)}{string.Format("{0:00}", cuttent.Day)}__{string.Format("{0:00}", cuttent.Hour)}" +
                $"{string.Format("{0:00}", cuttent.Minute)}{string.Format("{0:00}", cuttent.Second)}" + ".config";
            _userManager.ExportUserConfig(ConfigFilePath);
            DialogService.ShowMessageBox(Resources.Resources.TXT_EXPORT_CONFIG, string.Format(Resources.Resources.TXT_CONFIG_SAVED_AT, ConfigFilePath));
        }

        #endregion

        #region ImportConfigCommand

        public ICommand ImportConfigCommand
        {
            get
            {
                if (_importConfigCommand == null)
                {
                    _importConfigCommand = new DelegateCommand(x => { ImportConfig(); });
                }

                return _importConfigCommand;
            }
        }

        private void ImportConfig()
        {
            var dialog = this.OpenFileDialog;

            dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            dialog.Title = Resources.Resources.TXT_IMPORT_CONFIG;
            dialog.Multiselect = false;
            dialog.Filter = "config files (*.config)|*.config";

            if (DialogService.ShowOpenFileDialog(dialog) == true)
            {
                // Multiselect is off, so at most one path is taken; null means none was returned.
                string filePath = dialog.FileNames.FirstOrDefault();
                if (filePath != null)
                {
                    _userManager.ImportUserConfig(filePath);
                    // Recopies from _userConfig, discarding unapplied edits in this dialog; the
                    // collections are replaced rather than changed and their auto-properties do
                    // not notify, so the change events are raised here by hand.
                    CopyUsersAndRoles();
                    OnPropertyChanged("Users");
                    OnPropertyChanged("Roles");
                }
            }
        }

        #endregion

        #endregion

        public override bool OnApply()
        {
            // Must run before IsValidConfiguration, which would throw on a user whose Role is
            // null.
            RemoveInvalidEntries();

            if (IsValidConfiguration)
            {
                // Only a valid configuration replaces the lists in _userConfig; a rejected apply
                // leaves them as they were.
                _userConfig.Users = Users.ToList();
                _userConfig.Roles = Roles.ToList();
                _userManager.SaveUserConfig();

                return base.OnApply();
            }
            else
            {
                // Returns false without calling the base, and the edited copies stay as they are.
                DialogService.ShowErrorMessage(Resources.Resources.TXT_1ADMIN_ERROR);

                return false;
            }
        }

        /// <summary>
        /// The dialog edits copies of the configuration's users, roles and privileges, so only
        /// Apply changes the configuration.
        /// </summary>
        private void CopyUsersAndRoles()
        {
            // Each call builds new collections of new objects, so items held in CurrentUser or
            // CurrentRole no longer belong to them.
            Users = new ObservableCollection<User>(_userConfig.Users.Select(x => new User { Name = x.Name, Role = x.Role }));
            Roles = new ObservableCollection<Role>(_userConfig.Roles.Select(x => new Role { Name = x.Name, Privileges = x.Privileges.Select(y => new UserPrivilege { Name = y.Name, Value = y.Value }).ToList() }));
        }

        private void RemoveInvalidEntries()
        {
            var duplicates = new List<User>();

            // Users are grouped by exact name; in a repeated name the first user is kept and later
            // ones are removed, e.g. names [x, y, x] keep the first x and y, while a name
            // appearing once is removed only when null or empty.
            foreach (var grouping in Users.GroupBy(x => x.Name))
            {
                if (grouping.Count() > 1)
                {
                    duplicates.AddRange(grouping.Skip(1).ToList());
                }
                else if (string.IsNullOrEmpty(grouping.Key))
                {
                    duplicates.AddRange(grouping.ToList());
                }
            }

            foreach (var dup in duplicates)
            {
                Users.Remove(dup);
            }

            // Users with no role are removed in a second pass; they are gathered first because
            // removing from Users while iterating over it throws.
            duplicates = new List<User>();
            foreach (var item in Users)
            {
                if (string.IsNullOrEmpty(item.Role))
                    duplicates.Add(item);
            }
            foreach (var dup in duplicates)
            {
                Users.Remove(dup);
            }
        }
    }
}
