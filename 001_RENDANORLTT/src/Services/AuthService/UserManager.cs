using System.IO;
using System.Linq;
using RENDANOR.Common;
using RENDANOR.LTT.Config;

namespace RENDANOR.LTT.Services.AuthService
{
    /// <summary>
    /// Keeps the user configuration (users, roles and their privileges) in its XML file beside
    /// the other configuration files, and exports and imports it. Import replaces the users and
    /// roles of the configuration object the manager holds, so everyone holding that object sees
    /// the imported lists.
    /// </summary>
    public class UserManager
    {
        /// <summary>
        /// The built-in master login (SimpleLoginView's password): this user with this role has
        /// every privilege, whatever the role list says.
        /// </summary>
        public const string MasterUser = "Master";
        public const string MasterRole = "Master";

        public const string UserConfigFileName = "ltt_user_config.xml";

        public static string UserConfigPath => Path.Combine(GlobalConfig.ConfigPath, UserConfigFileName);

        private readonly UserConfig _config;
        private readonly string _path;

        public UserManager(UserConfig config, string path)
        {
            _config = config;
            _path = path;
        }

        /// <summary>
        /// True when at least one role grants user management and at least one user holds that
        /// role, so someone can still manage the users.
        /// </summary>
        public static bool HasUserManager(UserConfig config)
        {
            return config.Roles != null && config.Users != null &&
                   config.Roles.Any(x => x.Privileges != null && x.HasPrivilege(UserPrivileges.AllowUserManagement) && config.Users.Any(z => z.Role == x.Name));
        }

        public void SaveUserConfig()
        {
            GlobalConfig.Save(_path, _config, true);
        }

        public void ExportUserConfig(string path)
        {
            GlobalConfig.Save(path, _config, true);
        }

        /// <summary>
        /// Takes users and roles from an exported file. A file without a user manager is refused
        /// and the configuration stays as it was; nothing is saved until SaveUserConfig.
        /// </summary>
        public void ImportUserConfig(string path)
        {
            UserConfig imported = GlobalConfig.Load<UserConfig>(path, false);
            if (!HasUserManager(imported))
            {
                throw new CustomException(Resources.Resources.TXT_1ADMIN_ERROR);
            }
            _config.Users = imported.Users;
            _config.Roles = imported.Roles;
            _config.UpdatePrivileges();
        }
    }
}
