// Stand-in for the XAML namespace mapping of DevExpress WPF: the "core" schema (xmlns:dx) maps to
// DevExpress.Xpf.Core.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/core", "DevExpress.Xpf.Core")]
