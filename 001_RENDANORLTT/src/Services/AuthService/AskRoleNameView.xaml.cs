/*
 * Code-behind for the role-name window; the constructor only loads the XAML-defined content.
 */
using System.Windows.Controls;

namespace RENDANOR.LTT.Services.AuthService
{
    /// <summary>
    /// Interaction logic for AskRoleNameView.xaml
    /// </summary>
    public partial class AskRoleNameView : UI.CustomWindowControl
    {
        public AskRoleNameView()
        {
            InitializeComponent();
        }
    }
}
