/*
 * Holds a fixed table that tells the dialog service which window class to create for a given
 * view-model type. DialogService calls GetWindowTypeFromViewModelType in ShowDialog and
 * ShowModelessDialog, then builds the window with Activator.CreateInstance and sets the view model
 * as its DataContext. Several view models share one window class, so those windows must work with
 * any of their data contexts. The table is filled once in the constructor and only read after
 * that.
 */
using RENDANOR.LTT.ViewModels.Dialogs;
using RENDANOR.LTT.ViewModels.Dialogs.ConfigurationManager;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationOverview;
using System;
using System.Collections.Generic;

namespace RENDANOR.LTT.Services.DialogService
{

    public class WindowViewModelMappings : IWindowViewModelMappings
    {
        /// <summary>
        /// Keys are exact view-model types and values are Window-derived types. No shown code
        /// changes the table after construction.
        /// </summary>
        IDictionary<Type, Type> mappings;

        public WindowViewModelMappings()
        {
            // The collection initializer calls Add for each pair, so a repeated key throws
            // ArgumentException when the object is built. GenericMessageDialog is shared by four
            // message view models and GenericListView by five list-config view models.
            // DialogService caches hidden windows by window type, not by view-model type. So if
            // HideWhenClosed is used for two view models that map to the same window, the second
            // request reuses the first cached window and rebinds its DataContext.
            this.mappings = new Dictionary<Type, Type>
            {
                {typeof(ViewModels.Main.MainViewModel), typeof(Views.MainWindow)},
                {typeof(ViewModels.Dialogs.DataRecordingConfigViewModel), typeof(Views.Dialogs.DataRecordingConfigView)},
                {typeof(ViewModels.Dialogs.ErrorConfigViewModel), typeof(Views.Dialogs.ErrorConfigView)},
                {typeof(ViewModels.Dialogs.ErrorLiveDisplayViewModel), typeof(Views.Dialogs.ErrorLiveDisplayView)},
                {typeof(ViewModels.Dialogs.ErrorTriggerConfigViewModel), typeof(Views.Dialogs.ErrorTriggerConfigView)},
                {typeof(ViewModels.Dialogs.EditGlobalErrorConfigViewModel), typeof(Views.Dialogs.EditGlobalErrorConfigView)},
                {typeof(ViewModels.Dialogs.HistoryDataViewModel), typeof(Views.Dialogs.HistoryDataView)},
                {typeof(ViewModels.Dialogs.ProjectWizardViewModel), typeof(Views.Dialogs.ProjectWizardView)},
                {typeof(ViewModels.Dialogs.TestParamConfigViewModel), typeof(Views.Dialogs.TestParamConfigView)},
                {typeof(ViewModels.Dialogs.TestStationConfig.TestStationConfigViewModel), typeof(Views.Dialogs.TestStationConfigView)},
                {typeof(ViewModels.Dialogs.TestStationOverview.TestStationOverViewModel), typeof(Views.Dialogs.TestStationOverView)},
                {typeof(ViewModels.Dialogs.TestStationSelectViewModel), typeof(Views.Dialogs.TestStationSelectView)},
                {typeof(ViewModels.Dialogs.GenericMessageDialogViewModel), typeof(Views.Dialogs.GenericMessageDialog)},
                {typeof(ViewModels.Dialogs.ExernalLimitImportInfoViewModel), typeof(Views.Dialogs.GenericMessageDialog)},
                {typeof(ViewModels.Dialogs.LimitImportInfoViewModel), typeof(Views.Dialogs.GenericMessageDialog)},
                {typeof(ViewModels.Dialogs.LimitGeneratorInfoViewModel), typeof(Views.Dialogs.GenericMessageDialog)},
                {typeof(ViewModels.Dialogs.TestExecMessageViewModel), typeof(Views.Dialogs.TestExecMessageView)},
                {typeof(ViewModels.Dialogs.LimitConfigViewModel), typeof(Views.Dialogs.LimitConfigView)},
                {typeof(ViewModels.Dialogs.LimitGeneratorViewModel), typeof(Views.Dialogs.LimitGeneratorView)},
                {typeof(ViewModels.Dialogs.AboutViewModel), typeof(Views.Dialogs.AboutView)},
                {typeof(ViewModels.Dialogs.TestStationConfig.ProjectIdsConfigViewModel), typeof(Views.Dialogs.GenericListView)},
                {typeof(ViewModels.Dialogs.TestStationConfig.TestOrderIdsConfigViewModel), typeof(Views.Dialogs.GenericListView)},
                {typeof(ViewModels.Dialogs.TestStationConfig.DutConfigViewModel), typeof(Views.Dialogs.GenericListView)},
                {typeof(ViewModels.Dialogs.TestStationConfig.CableIdsConfigViewModel), typeof(Views.Dialogs.GenericListView)},
                {typeof(ViewModels.Dialogs.TestStationConfig.TempChamberIdsConfigViewModel), typeof(Views.Dialogs.GenericListView)},
                {typeof(ViewModels.Dialogs.ErrorStatisticsViewModel), typeof(Views.Dialogs.ErrorStatisticsView)},
                {typeof(ViewModels.Dialogs.DataTransferViewModel), typeof(Views.Dialogs.DataTransferView)},
                {typeof(ViewModels.Dialogs.ActionLogViewModel), typeof(Views.Dialogs.ActionLogView)},
                {typeof(ViewModels.Dialogs.TestStationScanner.TestStationScanViewModel), typeof(Views.Dialogs.TestStationScanView)},
                {typeof(ViewModels.Dialogs.ConfigurationManager.ConfigManagerViewModel), typeof(Views.Dialogs.ConfigurationManagementView)},
                {typeof(ViewModels.Dialogs.FinishTestDialogViewModel), typeof(Views.Dialogs.FinishTestDialogView)},
                {typeof(ViewModels.Dialogs.DutTypeParameterViewModel), typeof(Views.Dialogs.DutTypeParameterView)},
                {typeof(Services.AuthService.WindowsLoginViewModel), typeof(Services.AuthService.WindowsLoginView)},
                {typeof(Services.AuthService.UserManagementViewModel), typeof(Services.AuthService.UserManagementView)},
                {typeof(Services.AuthService.SelectAdminViewModel), typeof(Services.AuthService.SelectAdminView)},
                {typeof(Services.AuthService.AskRoleNameViewModel), typeof(Services.AuthService.AskRoleNameView)},
                {typeof(ViewModels.Dialogs.ModuleConfigViewModel), typeof(Views.Dialogs.ModulConfigView)},
                {typeof(ViewModels.Dialogs.TestStationConfig.GenericList.DeleteTestDataViewModel), typeof(Views.Dialogs.DeleteTestDataView)}
            };
        }

        /// <summary>
        /// Uses the dictionary indexer, so an unmapped type throws KeyNotFoundException and null
        /// throws ArgumentNullException. Matching is by exact type, so a subclass of a mapped view
        /// model is not found. Example: typeof(AboutViewModel) returns
        /// typeof(Views.Dialogs.AboutView). A GenericMessageDialogViewModel from ShowMessageBox
        /// resolves to Views.Dialogs.GenericMessageDialog.
        /// </summary>
        public Type GetWindowTypeFromViewModelType(Type viewModelType)
        {
            return mappings[viewModelType];
        }
    }
}
