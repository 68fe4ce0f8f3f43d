using System.Reflection;

namespace MesSyStreaming
{
    /// <summary>
    /// Helper class to retrieve version information of this dll
    /// </summary>
    public static class DllVersion
    {
        /// <summary>
        /// Retrieves the compilation date of this dll.
        /// </summary>
        /// <returns><para>The compilation date of this dll.</para></returns>
        public static string GetDate()
        {
            // Fixed text, not read from the assembly, so it changes only when edited here.
            return ("04.03.2022");
        }

        /// <summary>
        /// Retrieves the version number of this dll.
        /// </summary>
        /// <returns><para>The version number of this dll.</para></returns>
        public static string GetVersion()
        {
            return (Assembly.GetAssembly(typeof(DllVersion)).GetName().Version.ToString());
        }

        /// <summary>
        /// Retrieves the assembly name of this dll.
        /// </summary>
        /// <returns><para>The assembly name of this dll.</para></returns>
        public static string GetName()
        {
            // Returns the namespace, which is used as the name even if the assembly file is named
            // differently.
            return (typeof(DllVersion).Namespace);
        }

        /// <summary>
        /// Returns a string containing the assembly name and the version number of this dll.
        /// </summary>
        /// <returns><para>GetName() + ": " + GetVersion()</para></returns>
        public static string GetNameAndVersion()
        {
            return (GetName() + ": " + GetVersion());
        }

        /// <summary>
        /// Returns a string containing the assembly name, the version number,and the date of the version of this dll.
        /// </summary>
        /// <returns><para>GetName() + ": " + GetVersion() + " - " + GetDate()</para></returns>
        public static string GetNameVersionAndDate()
        {
            return (GetName() + ": " + GetVersion() + " - " + GetDate());
        }
    }
}
