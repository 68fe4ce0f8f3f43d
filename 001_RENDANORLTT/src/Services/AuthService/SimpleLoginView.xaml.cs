/*
 * Window that asks for one admin password, compares it with the AdminPassword app setting, and
 * exposes IsValid to its own bindings because it is its own DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using RENDANOR.LTT.UI;

namespace RENDANOR.LTT.Services.AuthService
{
    /// <summary>
    /// Interaction logic for SimpleLoginView.xaml
    /// </summary>
    public partial class SimpleLoginView : CustomWindowControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Read once per window; if the setting is absent this is null, and no typed password then
        /// matches.
        /// </summary>
        private string correctPassword = System.Configuration.ConfigurationManager.AppSettings["AdminPassword"];

        public bool IsValid
        {
            get { return isValid; }
            private set
            {
                if (isValid != value)
                {
                    isValid = value;
                    this.OnPropertyChanged("IsValid");
                }
            }
        }
        private bool isValid = true;

        public SimpleLoginView()
        {
            // Set before InitializeComponent so bindings created while loading the XAML resolve
            // against this window.
            this.DataContext = this;
            this.IsValid = true;
            InitializeComponent();
        }

        private void OnSubmit(object sender, RoutedEventArgs e)
        {
            // A wrong password leaves the window open; setting DialogResult closes a window opened
            // with ShowDialog.
            if (this.PwdBox.Password.Equals(this.correctPassword))
                this.DialogResult = true;
        }

        private void PasswordChanged(object sender, RoutedEventArgs e)
        {
            // An empty box counts as valid so no error shows before typing; any other text is
            // valid only on an exact, case-sensitive match.
            this.IsValid = this.PwdBox.Password.Equals(string.Empty) || this.PwdBox.Password.Equals(this.correctPassword);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
