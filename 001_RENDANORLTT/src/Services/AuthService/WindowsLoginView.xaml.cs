/*
 * Login window code-behind that forwards every password change to its WindowsLoginViewModel, since
 * PasswordBox.Password cannot be data-bound; the cast fails unless the DataContext is that view
 * model.
 */
using System.Windows;
using System.Windows.Controls;
using RENDANOR.LTT.Commands;
using RENDANOR.LTT.UI;
namespace RENDANOR.LTT.Services.AuthService
{
    /// <summary>
    /// Interaction logic for WindowsLoginView.xaml
    /// </summary>
    public partial class WindowsLoginView : CustomWindowControl
    {
        public WindowsLoginView()
        {
            InitializeComponent();
            PwdBox.PasswordChanged += (sender, e) => ((WindowsLoginViewModel)DataContext).PasswordChanged(sender, e);
        }
    }
}
