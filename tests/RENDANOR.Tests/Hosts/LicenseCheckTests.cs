using System.Reflection;
using NLog;
using RENDANOR.Licensing;
using RENDANOR.LTT;
using RENDANOR.Tests.HistoryConverter;
using Xunit;

namespace RENDANOR.Tests.Hosts
{
    /// <summary>Tests that make a WPF Application (the WPF shell's under Mono) run on their own.</summary>
    [CollectionDefinition("WpfApplication", DisableParallelization = true)]
    public class WpfApplicationCollection { }

    [Collection("WpfApplication")]
    public class LicenseCheckTests
    {
        // Before the test method is compiled, which names LttApp.
        public LicenseCheckTests() => WpfShell.Register();

        [Fact]
        public void LicenseIsRefusedAndTheProgramShutsDown()
        {
            Bootstrap.AppLog = LogManager.GetLogger("ltt.app");
            try
            {
                var app = new LttApp();
                typeof(LttApp).GetMethod("CheckLicense", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(app, null);

                Assert.Equal(LicenseStatus.Undefined, LttApp.LicenseStatus);
                Assert.Equal("", LttApp.LicenseKey);
                Assert.Equal(-2, WpfShell.ExitCode);
            }
            finally
            {
                WpfShell.Reset();
            }
        }
    }
}
