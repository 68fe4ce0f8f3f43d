/*
 * Reports the library's identity as text: the name is this class's namespace, the version is read
 * from the containing assembly's metadata at run time, and the date is a fixed literal.
 */
namespace RENDANOR.TDMS
{
    public static class DllVersion
    {
        public static string GetDate()
        {
            return "20.06.2022";
        }

        public static string GetVersion()
        {
            return System.Reflection.Assembly.GetAssembly(typeof(RENDANOR.TDMS.DllVersion)).GetName().Version.ToString();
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
