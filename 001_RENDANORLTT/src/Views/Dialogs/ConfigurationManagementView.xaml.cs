/*
 * Code-behind for the configuration management window, which locks and unlocks the check boxes of
 * its tree list and copies a hash label to the clipboard. Each time the tree's items source
 * changes, every node's check box is disabled again. The toggle button then switches the shared
 * _checkBoxEnabled flag. Enabling needs the AllowEditConfigBackup privilege, but disabling does
 * not.
 */
using System.Windows;
using DevExpress.Xpf.Editors;
using RENDANOR.LTT.ViewModels.Dialogs;
using RENDANOR.LTT.UI;
using System;
using DevExpress.Xpf.Grid;
using RENDANOR.LTT.ViewModels.Dialogs.ConfigurationManager;
using NLog;
using RENDANOR.LTT.Services;
using RENDANOR.LTT.Services.AuthService;

namespace RENDANOR.LTT.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for ConfigurationManagementView.xaml
    /// </summary>
    public partial class ConfigurationManagementView : CustomWindowControl
    {
        /// <summary>
        /// Whether the tree nodes' check boxes are currently editable, and so which way the next
        /// toggle goes.
        /// </summary>
        private bool _checkBoxEnabled;

        public ConfigurationManagementView()
        {
            InitializeComponent();
        }

        private void TreeListControl_ItemsSourceChanged(object sender, ItemsSourceChangedEventArgs e)
        {
            // Newly loaded nodes always start locked, whatever the previous state was.
            _checkBoxEnabled = false;
            SetNodesReadOnlyTo(_checkBoxEnabled);
        }

        /// <summary>
        /// Sets IsCheckBoxEnabled on each node the iterator yields to value, so passing true makes
        /// the check boxes editable.
        /// </summary>
        private void SetNodesReadOnlyTo(bool value)
        {
            TreeListNodeIterator iterator = new TreeListNodeIterator(treeListView.Nodes, false);

            while (iterator.MoveNext())
            {
                iterator.Current.IsCheckBoxEnabled = value;
            }
        }

        private void EnableDisableEditTransferItems_Click(object sender, RoutedEventArgs e)
        {
            if (_checkBoxEnabled)
            {
                _checkBoxEnabled = !_checkBoxEnabled;
                SetNodesReadOnlyTo(_checkBoxEnabled);
            }
            else
            {
                IAuthService authService = ServiceLocator.Resolve<IAuthService>();

                // If the privilege is denied, the flag and the nodes stay locked, and no message
                // is shown here.
                if (authService.CheckPrivilege(UserPrivileges.AllowEditConfigBackup))
                {
                    _checkBoxEnabled = !_checkBoxEnabled;
                    SetNodesReadOnlyTo(_checkBoxEnabled);
                }
            }
        }

        private void CopyToClipboard_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A null Content or a clipboard error throws; the empty catch swallows it
                // silently.
                Clipboard.SetText(HashLabelNoTestData.Content.ToString());
            }
            catch (Exception)
            {
            }
        }
    }

}
