using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// Many test classes share the configuration folder beside the test assembly (`LTT Config`, where
// GlobalConfig looks) and the static settings of the configuration model, so they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RENDANOR.Tests
{
    static class TestAssembly
    {
        /// <summary>The TestStand stand-in keeps its settings file in a fresh temp folder for this run.</summary>
        [ModuleInitializer]
        internal static void Init()
        {
            Environment.SetEnvironmentVariable("TESTSTAND_STANDIN_DIR", Path.Combine(Path.GetTempPath(), "teststand_" + Guid.NewGuid().ToString("N")));
        }
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>The compiler's attribute for module initializers, which .NET Framework 4.8 lacks.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
