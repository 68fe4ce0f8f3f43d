/*
 * Code-behind for the test group view; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace RENDANOR.LTT.Views
{
	public partial class TestGroupView: UserControl
	{
		public TestGroupView()
		{
			InitializeComponent();
		}
	}
}
