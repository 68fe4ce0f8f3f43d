// Stand-in for DevExpress.Xpf.Core.ThemedWindow (DevExpress WPF): the themed window, here the plain WPF window.
using System.Windows;

namespace DevExpress.Xpf.Core
{
    public class ThemedWindow : Window
    {
    }
}
