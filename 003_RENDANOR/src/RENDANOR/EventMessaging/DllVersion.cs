using System.Reflection;

namespace RENDANOR.EventMessaging
{
    /// <summary>
    /// Provides information about the version of this dll.
    /// </summary>
    public static class DllVersion
    {
        /// <summary>
        /// Returns the date of the version.
        /// </summary>
        public static string GetDate() => "23.06.2022";

        /// <summary>
        /// Returns the version.
        /// </summary>
        public static string GetVersion() => Assembly.GetAssembly(typeof(DllVersion)).GetName().Version.ToString();

        /// <summary>
        /// Returns the name of the dll.
        /// </summary>
        public static string GetName() => typeof(DllVersion).Namespace;

        /// <summary>
        /// Returns the name and the version.
        /// </summary>
        public static string GetNameAndVersion() => GetName() + ": " + GetVersion();

        /// <summary>
        /// Returns the name, the version and the date.
        /// </summary>
        public static string GetNameVersionAndDate() => GetName() + ": " + GetVersion() + " - " + GetDate();
    }
}
