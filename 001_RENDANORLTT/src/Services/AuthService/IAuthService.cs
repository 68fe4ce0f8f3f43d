using System.Collections.Generic;
using System.Threading.Tasks;

namespace RENDANOR.LTT.Services.AuthService
{
    /// <summary>
    /// Authentication, the logged-in user and privilege checks.
    /// </summary>
    public interface IAuthService
    {
        /// <summary>
        /// Gets the AuthService.
        /// </summary>
        UserManager Manager { get; }

        /// <summary>
        /// Gets the auth. & sec. settings.
        /// </summary>
        UserConfig Configuration { get; }

        /// <summary>
        /// Event raised if logged in user has been changed.
        /// </summary>
        event System.EventHandler UserChanged;

        /// <summary>
        /// Gets if the advanced security options are enabled. 
        /// </summary>
        bool IsAdvSecurityEnabled { get; }

        /// <summary>
        /// Gets the current logged in user. 
        /// </summary>
        User LoggedInUser { get; }

        /// <summary>
        /// Checks the privileges for Sys. Con.
        /// </summary>
        /// <param name="privilege">Privilege.</param>
        /// <returns></returns>
        bool CheckPrivilege(UserPrivileges privilege);

        /// <summary>
        /// Opens authorization dialog.
        /// </summary>
        /// <returns></returns>
        bool Login();

        /// <summary>
        /// Logs out the current user.
        /// </summary>
        void Logout();

        /// <summary>
        /// Resets the auth. service.
        /// </summary>
        void Reset();

        /// <summary>
        /// Loads the configuration from db.
        /// </summary>
        void LoadConfiguration();

        /// <summary>
        /// Gets all windows users, available on machine.
        /// </summary>
        /// <returns></returns>
        Task<IList<string>> GetAllUsersAsync();
    }

    /// <summary>
    /// Rights checked through CheckPrivilege, one per guarded action. The members have no explicit
    /// numbers, so inserting one in the middle shifts every later value. Keep that in mind wherever
    /// values are stored as numbers.
    /// </summary>
    public enum UserPrivileges
    {
        AllowUserManagement,
        AllowProjectWizard,
        AllowUnlockGUI,
        AllowCloseGUI,
        AllowTestplanLoad,
        AllowStartStopStations,
        AllowLimitConfiguration,
        AllowTestParameterConfiguration,
        AllowTestConfiguration,
        AllowOpModeMapping,
        AllowRecordingConfiguration,
        AllowErrorConfiguration,
        AllowTestStationOverview,
        AllowTestDataReset,
        AllowHistoryFilesDelete,
        AllowFinishTest,
        AllowDataTransmission,
        AllowHardwareControl,
        AllowExtrasMenu,
        AllowEditConfigBackup,
    }
}
