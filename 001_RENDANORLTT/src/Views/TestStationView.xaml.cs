/*
 * Code-behind for the test station view; it only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using RENDANOR.LTT.ViewModels.TestStation;

namespace RENDANOR.LTT.Views
{
    public partial class TestStationView: UserControl
    {
        public TestStationView()
        {
			InitializeComponent();
        }
    }
}
