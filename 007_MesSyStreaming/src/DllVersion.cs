/*
 * Reports the library's identity for display: the namespace as name, the assembly version read by
 * reflection, and the fixed string from GetDate, joined as "Name: Version" or "Name: Version -
 * Date".
 */
using System;
using System.Reflection;

namespace MesSyStreaming
{
    public static class DllVersion
    {
        public static string GetDate()
        {
            return "04.03.2022";
        }

        public static string GetVersion()
        {
            return Assembly.GetAssembly(typeof(DllVersion)).GetName().Version.ToString();
        }

        public static string GetName()
        {
            return typeof(DllVersion).Namespace;
        }

        public static string GetNameAndVersion()
        {
            return GetName() + ": " + GetVersion();
        }

        public static string GetNameVersionAndDate()
        {
            return GetName() + ": " + GetVersion() + " - " + GetDate();
        }
    }
}
