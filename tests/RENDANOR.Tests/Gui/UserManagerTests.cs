using System.IO;
using System.Linq;
using RENDANOR.Common;
using RENDANOR.LTT.Services.AuthService;
using Xunit;

namespace RENDANOR.Tests.Gui
{
    /// <summary>
    /// The user configuration as user management exports and imports it.
    /// </summary>
    public class UserManagerTests
    {
        /// <summary>
        /// Admin has AllowCloseGUI and, per the flag, AllowUserManagement. Operator keeps the Role
        /// defaults. alice is Admin and bob is Operator.
        /// </summary>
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

        [Fact]
        public void ExportImportKeepsUsersRolesAndPrivileges_AndRefusesAConfigWithoutUserManager()
        {
            // A new random folder, so runs do not share files.
            string dir = Path.Combine(Path.GetTempPath(), "ltt_users_" + Path.GetRandomFileName());
            string file = Path.Combine(dir, "UserConfig.config");
            // Exports to the given file, not to the manager's own file.
            new UserManager(Config(true), Path.Combine(dir, "own.xml")).ExportUserConfig(file);

            var target = new UserConfig();
            // The importing manager keeps its own file in the same folder.
            var manager = new UserManager(target, Path.Combine(dir, UserManager.UserConfigFileName));
            manager.ImportUserConfig(file);
            Assert.Equal(new[] { "alice:Admin", "bob:Operator" }, target.Users.Select(x => x.Name + ":" + x.Role));
            Assert.True(target.UserHasPrivilege(target.Users[0], UserPrivileges.AllowUserManagement));
            Assert.True(target.UserHasPrivilege(target.Users[0], UserPrivileges.AllowCloseGUI));
            // Privileges that were not set stay false after the import.
            Assert.False(target.UserHasPrivilege(target.Users[0], UserPrivileges.AllowFinishTest));
            Assert.False(target.UserHasPrivilege(target.Users[1], UserPrivileges.AllowCloseGUI));

            // Nobody left who may manage users: refused, the configuration stays as it was.
            new UserManager(Config(false), file).SaveUserConfig();
            Assert.Throws<CustomException>(() => manager.ImportUserConfig(file));
            // The failed import leaves the users and privileges as they were.
            Assert.Equal(2, target.Users.Count);
            Assert.True(target.UserHasPrivilege(target.Users[0], UserPrivileges.AllowUserManagement));
            Directory.Delete(dir, true);
        }
    }
}
