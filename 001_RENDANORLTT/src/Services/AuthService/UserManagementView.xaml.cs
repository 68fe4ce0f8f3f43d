/*
 * Grid window code-behind that makes group rows behave like an accordion: pressing a group row
 * collapses the group pressed before it, if that one is still expanded, and moves the current item
 * to the pressed group's first child row.
 */
using DevExpress.Xpf.Grid;
using RENDANOR.LTT.UI;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RENDANOR.LTT.Services.AuthService
{
    /// <summary>
    /// Interaction logic for UserManagementView.xaml
    /// </summary>
    public partial class UserManagementView : CustomWindowControl
    {
        /// <summary>
        /// Handle of the last group row pressed; it is only replaced, never reset, so pressing the
        /// same group twice collapses it on the second press if it is expanded.
        /// </summary>
        private int previousGroupRowHandle = Int32.MinValue;

        public UserManagementView()
        {
            InitializeComponent();
        }

        private void TableView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TableView view = sender as TableView;
            if (view == null)
                return;

            // A press that lands on no row gives the invalid handle and returns with nothing
            // changed.
            int rowHandle = view.GetRowHandleByMouseEventArgs(e);

            if (rowHandle == DevExpress.Xpf.Grid.GridControl.InvalidRowHandle)
                return;

            if (view.Grid.IsGroupRowHandle(rowHandle))
            {
                if (previousGroupRowHandle != DevExpress.Xpf.Grid.GridControl.InvalidRowHandle && view.Grid.IsGroupRowExpanded(previousGroupRowHandle))
                {
                    view.Grid.CollapseGroupRow(previousGroupRowHandle);
                }
                previousGroupRowHandle = rowHandle;
                // A group with no child rows is still recorded but leaves the current item
                // unchanged.
                if (view.Grid.GetChildRowCount(rowHandle) > 0)
                {
                    int childRowHandle = view.Grid.GetChildRowHandle(rowHandle, 0);
                    object row = view.Grid.GetRow(childRowHandle);
                    view.Grid.CurrentItem = row;
                }
            }
        }
    }
}
