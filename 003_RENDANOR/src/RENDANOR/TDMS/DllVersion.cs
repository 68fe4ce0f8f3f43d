using System;
using System.Reflection;

namespace RENDANOR.TDMS {
    /// <summary>
    /// Hilfsklasse zum Auslesen der Versionsdaten aus der Dll
    /// </summary>
    public static class DllVersion {
        /// <summary>
        /// Fixed string returned as is, independent of the assembly version.
        /// </summary>
        public static string GetDate() {
            return "26.01.2023";
        }

        // GetVersion:
        // liefert die Versionsnummer der Dll
        public static string GetVersion()
        {
            // Reads the version from the assembly metadata, so it follows the assembly version
            // attribute at build time.
            return Assembly.GetAssembly(typeof(DllVersion)).GetName().Version.ToString();
        }     
        /// <summary>
        /// liefert den Namen der Anwendung
        /// </summary>
        public static string GetName()
        {
            // Returns the namespace of this class, not the assembly name.
            Type type = typeof(DllVersion);
            return type.Namespace;
        }

        /// <summary>
        /// liefert den Namen und die Version der Anwendung
        /// </summary>
        public static string GetNameAndVersion()
        {
            return GetName() + ": " + GetVersion();
        }

        /// <summary>
        /// Format is "name: version - date".
        /// </summary>
        public static string GetNameVersionAndDate() { 
            return GetName() + ": " + GetVersion() + " - " + GetDate();    
        }
    }
}
