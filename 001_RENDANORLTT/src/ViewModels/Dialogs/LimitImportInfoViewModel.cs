/*
 * Builds message dialogs for limit synchronisation between a file and the model. One constructor
 * shows the signals and limits of a DUT type that no longer exist and asks with Yes and No whether
 * to delete them, adding a warning for file-to-model syncs. The other constructor shows, with only
 * an OK button, one table of added, deleted, modified and skipped counts per sync result.
 */
using System.Collections.Generic;
using RENDANOR.LTT.Resources;
using RENDANOR.LTT.Config;
using System;
using RENDANOR.LTT.Services.ModelTransfer;

namespace RENDANOR.LTT.ViewModels.Dialogs
{
    public class LimitImportInfoViewModel : GenericMessageDialogViewModel
    {
        public LimitImportInfoViewModel()
        {
            IsInformationImage = true;
            WindowTitleDialog = RENDANOR.LTT.Resources.Resources.TXT_LIM_IMPORT;
        }

        /// <summary>
        /// Chains to the parameterless constructor for the information image and the import title
        /// before switching to Yes and No buttons.
        /// </summary>
        public LimitImportInfoViewModel(ModelTransferService.LimitSyncInfo limitSyncInfo) : this()
        {
            ShowYesNoButtons();

            ListData listDataLimits = new ListData();
            ListData listDataSignals = new ListData();

            List<string> headerList = new List<string>() { "Signal" };
            List<Type> typeList = new List<Type>() { typeof(string) };

            List<string> headerListLimit = new List<string>() { "Limit Name", "Signal Name" };
            List<Type> typeListLimit = new List<Type>() { typeof(string), typeof(string) };

            List<List<object>> dataMissingSignals = new List<List<object>>();
            List<List<object>> dataMissingLimits = new List<List<object>>();

            // Each missing signal becomes a one-column row, and each missing limit becomes a row
            // of limit name then signal name, matching the column order of the header lists.
            foreach (string signal in limitSyncInfo.MisssingSignals)
            {
                dataMissingSignals.Add(new List<object>() { signal });
            }
            foreach (LimitData limit in limitSyncInfo.MissingLimits)
            {
                dataMissingLimits.Add(new List<object>() { limit.LimitName, limit.SignalName });
            }

            // This table holds the missing signals with the single Signal column, whatever its
            // variable name suggests.
            listDataLimits.Data = CreateDataTable(headerList, typeList);
            listDataLimits.Data = FillDataTable(listDataLimits.Data, dataMissingSignals);
            listDataLimits.HeaderText = string.Format("For DUT type '{0}' the following signals do no longer exist:", limitSyncInfo.DutType.Name);

            // This table holds the missing limits with the two-column header list.
            listDataSignals.Data = CreateDataTable(headerListLimit, typeListLimit);
            listDataSignals.Data = FillDataTable(listDataSignals.Data, dataMissingLimits);
            listDataSignals.HeaderText = string.Format("For DUT type '{0}' the following limits do no longer exist:", limitSyncInfo.DutType.Name);

            // Missing signals are listed before missing limits in the dialog.
            ListData.Add(listDataLimits);
            ListData.Add(listDataSignals);

            MainFooterText = string.Format("Do you want to delete those entries?\n\n");
            // The warning about losing DUT error counters is added only when the sync type is
            // FILE_TO_MODEL; otherwise an empty string is appended.
            MainFooterText += limitSyncInfo.Type == ModelTransferService.LimitSyncInfo.SyncType.FILE_TO_MODEL ? "Warning: If you click 'Yes' you will loose all DUT error counters related to those signals/limits!\n" : "";
        }

        /// <summary>
        /// Produces one table per entry of the list, in list order; an empty list gives a dialog
        /// with no tables.
        /// </summary>
        public LimitImportInfoViewModel(List<ModelTransferService.LimitSyncInfo> limitSyncInfos) : this()
        {
            ShowOkButton();

            foreach (ModelTransferService.LimitSyncInfo limitSyncInfo in limitSyncInfos)
            {
                ListData listDataResult = new ListData();

                List<string> headerListResult = new List<string>() { "Action", "Quantity" };
                List<Type> typeListResult = new List<Type>() { typeof(string), typeof(string) };

                List<List<object>> dataResultList = new List<List<object>>();

                // Seven fixed rows pair a localized action label with a count converted to text,
                // matching the two string columns.
                dataResultList.Add(new List<object>() { Resources.Resources.TXT_SIGNALS + " " + Resources.Resources.TXT_DELETED, limitSyncInfo.DeletedSignalsCount.ToString() });
                dataResultList.Add(new List<object>() { Resources.Resources.TXT_LIMITS + " " + Resources.Resources.TXT_DELETED, limitSyncInfo.DeletedLimitsCount.ToString() });
                dataResultList.Add(new List<object>() { Resources.Resources.TXT_SIGNALS + " " + Resources.Resources.TXT_ADDED, limitSyncInfo.AddedSignalsCount.ToString() });
                dataResultList.Add(new List<object>() { Resources.Resources.TXT_LIMITS + " " + Resources.Resources.TXT_ADDED, limitSyncInfo.AddedLimitsCount.ToString() });
                dataResultList.Add(new List<object>() { Resources.Resources.TXT_SIGNALS + " " + Resources.Resources.TXT_MODIFIED, limitSyncInfo.ModifiedSignalsCount.ToString() });
                dataResultList.Add(new List<object>() { Resources.Resources.TXT_LIMITS + " " + Resources.Resources.TXT_MODIFIED, limitSyncInfo.ModifiedLimitsCount.ToString() });
                dataResultList.Add(new List<object>() { Resources.Resources.TXT_LIMITS + " " + Resources.Resources.TXT_SKIPPED, limitSyncInfo.SkippedLimitsCount.ToString() });

                listDataResult.Data = CreateDataTable(headerListResult, typeListResult);
                listDataResult.Data = FillDataTable(listDataResult.Data, dataResultList);
                // The resource text is used as a format string that receives the DUT type name,
                // followed by a line break.
                listDataResult.HeaderText = string.Format(Resources.Resources.TXT_IMPORT_LIMITS_DONE + Environment.NewLine, limitSyncInfo.DutType.Name);

                ListData.Add(listDataResult);
            }
        }
    }
}
