/*
 * Code-behind for a CustomWindowControl window whose constructor only loads the content declared
 * in its XAML, with no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using RENDANOR.LTT.UI;

namespace RENDANOR.LTT.Services.AuthService
{
    /// <summary>
    /// Interaction logic for SelectAdminView.xaml
    /// </summary>
    public partial class SelectAdminView : CustomWindowControl
    {
        public SelectAdminView()
        {
            InitializeComponent();
        }
    }
}
