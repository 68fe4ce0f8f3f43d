// Stands in for the native half of VMdf4Lib (in the decompiled glue, left out of the build): instead of
// loading the native MDF4 library, Init loads its replacement, the assembly Mdf4Native (stubs/Mdf4Native),
// by name or from mdf4LibDllPath, and GetFileManager hands out that library's file manager. The replacement
// implements this assembly's interfaces, so it is looked up by name here and not referenced.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Vector.Mdf4LibDotNet
{
    public partial class VMdf4Lib
    {
        private const string ReplacementAssemblyName = "Mdf4Native";
        private const string ReplacementFileManagerType = "Mdf4Native.FileManager";

        private Type m_FileManagerType;
        private object[] m_Credentials;

        public ErrorCode Init(string customerName, string serialNo, string regKey, string mdf4LibDllPath, IAssertCallback assertCallback, bool initCOM, bool multithreadedCOM, IDictionary<string, string> renameMap)
        {
            try
            {
                Assembly library = mdf4LibDllPath == null ? Assembly.Load(ReplacementAssemblyName) : Assembly.LoadFrom(mdf4LibDllPath);
                m_FileManagerType = library.GetType(ReplacementFileManagerType, true);
            }
            catch (Exception)
            {
                return ErrorCode.eRequiredDllMissing;
            }
            m_Credentials = new object[] { customerName, serialNo, regKey };
            return ErrorCode.eOK;
        }

        public IFileManager GetFileManager()
        {
            if (m_FileManagerType == null)
            {
                return null;
            }
            return (IFileManager)Activator.CreateInstance(m_FileManagerType, m_Credentials);
        }
    }
}
