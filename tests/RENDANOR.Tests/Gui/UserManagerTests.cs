using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using RENDANOR.Common;
using RENDANOR.LTT.Services;
using RENDANOR.LTT.Services.AuthService;
using RENDANOR.LTT.Services.DialogService;
using RENDANOR.LTT.ViewModels.Base;
using RENDANOR.Tests.HistoryConverter;
using Xunit;

namespace RENDANOR.Tests.Gui
{
    /// <summary>
    /// The user configuration as user management exports and imports it.
    /// </summary>
    public class UserManagerTests
    {
        // Before the test methods are compiled: the dialog's view model has fields of WPF types.
        public UserManagerTests() => WpfShell.Register();

        private static UserConfig Config(bool withManager)
        {
            var admin = new Role("Admin");
            admin.Privileges.Single(x => x.Name == UserPrivileges.AllowUserManagement).Value = withManager;
            admin.Privileges.Single(x => x.Name == UserPrivileges.AllowCloseGUI).Value = true;
            var config = new UserConfig();
            config.Roles.Add(admin);
            config.Roles.Add(new Role("Operator"));
            config.Users.Add(new User { Name = "alice", Role = "Admin" });
            config.Users.Add(new User { Name = "bob", Role = "Operator" });
            return config;
        }

        // AuthService looks up the machine's accounts through System.DirectoryServices.AccountManagement,
        // which Mono lacks; this one serves the configuration it is given.
        class ConfiguredAuth : IAuthService
        {
            public ConfiguredAuth() => Manager = new UserManager(Configuration, null);
            public UserManager Manager { get; }
            public UserConfig Configuration { get; } = Config(true);
            public event EventHandler UserChanged { add { } remove { } }
            public bool IsAdvSecurityEnabled => true;
            public User LoggedInUser => Configuration.Users[0];
            public bool CheckPrivilege(UserPrivileges privilege) => true;
            public bool Login() => true;
            public void Logout() { }
            public void Reset() { }
            public void LoadConfiguration() { }
            public Task<IList<string>> GetAllUsersAsync() => Task.FromResult<IList<string>>(new List<string> { "alice", "bob" });
        }

        [Fact]
        public void ExportImportKeepsUsersRolesAndPrivileges_AndRefusesAConfigWithoutUserManager()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ltt_users_" + Path.GetRandomFileName());
            string file = Path.Combine(dir, "UserConfig.config");
            new UserManager(Config(true), Path.Combine(dir, "own.xml")).ExportUserConfig(file);

            var target = new UserConfig();
            var manager = new UserManager(target, Path.Combine(dir, UserManager.UserConfigFileName));
            manager.ImportUserConfig(file);
            Assert.Equal(new[] { "alice:Admin", "bob:Operator" }, target.Users.Select(x => x.Name + ":" + x.Role));
            Assert.True(target.UserHasPrivilege(target.Users[0], UserPrivileges.AllowUserManagement));
            Assert.True(target.UserHasPrivilege(target.Users[0], UserPrivileges.AllowCloseGUI));
            Assert.False(target.UserHasPrivilege(target.Users[0], UserPrivileges.AllowFinishTest));
            Assert.False(target.UserHasPrivilege(target.Users[1], UserPrivileges.AllowCloseGUI));

            // Nobody left who may manage users: refused, the configuration stays as it was.
            new UserManager(Config(false), file).SaveUserConfig();
            Assert.Throws<CustomException>(() => manager.ImportUserConfig(file));
            Assert.Equal(2, target.Users.Count);
            Assert.True(target.UserHasPrivilege(target.Users[0], UserPrivileges.AllowUserManagement));
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// The user management dialog on the configuration of the auth service.
        /// </summary>
        [Fact]
        public void UserManagementDialogEditsUsersAndRoles()
        {
            typeof(ViewModelBase).GetField("_isInDesignMode", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, (bool?)false);
            ServiceLocator.RegisterSingleton<IDialogService, DialogServiceMock>();
            ServiceLocator.RegisterSingleton<IAuthService, ConfiguredAuth>();
            var config = ServiceLocator.Resolve<IAuthService>().Configuration;
            var vm = new UserManagementViewModel();

            // A new user without a role yet does not stop an unused role from being deleted.
            vm.CurrentUser = vm.Users.Single(x => x.Name == "bob");
            vm.DeleteUserCommand.Execute(null);
            vm.AddUserCommand.Execute(null);
            vm.CurrentRole = vm.Roles.Single(x => x.Name == "Operator");
            vm.DeleteRoleCommand.Execute(null);
            Assert.Equal(new[] { "Admin" }, vm.Roles.Select(x => x.Name));

            // Nobody left who may manage users: the apply is refused and the configuration (which
            // Export writes) stays as it was, also the privileges of its roles.
            vm.CurrentUser = vm.Users.Single(x => x.Name == "alice");
            vm.DeleteUserCommand.Execute(null);
            vm.Roles[0].Privileges.Single(x => x.Name == UserPrivileges.AllowCloseGUI).Value = false;
            Assert.False(vm.OnApply());
            Assert.Equal(new[] { "alice:Admin", "bob:Operator" }, config.Users.Select(x => x.Name + ":" + x.Role));
            Assert.True(config.UserHasPrivilege(config.Users[0], UserPrivileges.AllowCloseGUI));
        }
    }
}
