/*
 * Holds the user name and password typed in the login dialog; the password arrives through
 * PasswordChanged from the view, not through binding.
 */
using RENDANOR.LTT.ViewModels.Base;
using System.Windows;
using System.Windows.Controls;

namespace RENDANOR.LTT.Services.AuthService
{
    public class WindowsLoginViewModel : DialogViewModelBase
    {
        public string Username { get; set; }

        public string Password { get; set; }

        public void PasswordChanged(object sender, RoutedEventArgs routedEventArgs)
        {
            // The sender must be the PasswordBox; any other sender makes this cast throw.
            PasswordBox pwdBox = (PasswordBox)sender;

            this.Password = pwdBox.Password;
        }

    }
}
