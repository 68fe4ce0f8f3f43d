// Stand-in for DevExpress.Xpf.Core.SimpleButton (DevExpress WPF): the themed button, here the plain WPF button.
using System.Windows.Controls;

namespace DevExpress.Xpf.Core
{
    public class SimpleButton : Button
    {
    }
}
