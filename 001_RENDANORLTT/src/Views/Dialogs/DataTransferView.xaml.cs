/*
 * Code-behind that keeps a PasswordBox and the DataContext's Password property in step. WPF's
 * PasswordBox.Password cannot be bound, so values are copied by hand in both directions.
 */
using System.Windows;
using RENDANOR.LTT.UI;
using System.Windows.Controls;
using RENDANOR.LTT.Services;
using RENDANOR.LTT.Services.AuthService;

namespace RENDANOR.LTT.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for DataTransferView.xaml
    /// </summary>
    public partial class DataTransferView : CustomWindowControl
    {
        public DataTransferView()
        {
            InitializeComponent();
            DataContextChanged += DataTransferView_DataContextChanged;
        }

        private void DataTransferView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
           // Runtime binding through dynamic: the DataContext must expose a readable Password
           // property, or this throws.
           PwdBox.Password = ((dynamic)this.DataContext).Password;
        }

        private void PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((dynamic)this.DataContext).Password = ((PasswordBox)sender).Password;
        }
    }

}
