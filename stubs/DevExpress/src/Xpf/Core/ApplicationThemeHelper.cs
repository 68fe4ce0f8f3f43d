// Stand-in for DevExpress.Xpf.Core.ApplicationThemeHelper (DevExpress WPF): the application-wide theme
// choice. The stand-in controls are plain WPF controls with the system look, so the choice is only kept.
namespace DevExpress.Xpf.Core
{
    public static class ApplicationThemeHelper
    {
        public static bool UseLegacyDefaultTheme { get; set; }
    }
}
