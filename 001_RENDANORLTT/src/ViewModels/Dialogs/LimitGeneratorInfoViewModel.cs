/*
 * Builds an information dialog that lists, for each DUT type in the limit generator results, a
 * table of conflicting limits with error number, signal name and limit name per row. The main
 * header is formatted from the first result's first and last generated error numbers.
 */
using RENDANOR.LTT.Model;
using RENDANOR.LTT.ViewModels;
using System.Collections.Generic;

namespace RENDANOR.LTT.ViewModels.Dialogs
{
    public class LimitGeneratorInfoViewModel : GenericMessageDialogViewModel
    {
        public List<LimitGeneratorInfo> LimitGeneratorInfos { get; private set; }

        /// <summary>
        /// Sets the window title and the information image; the list constructor chains to it.
        /// </summary>
        public LimitGeneratorInfoViewModel() 
        {
            this.WindowTitleDialog = Resources.Resources.TXT_LIM_GEN;
            this.IsInformationImage = true; 
        }

        public LimitGeneratorInfoViewModel(List<LimitGeneratorInfo> limitGeneratorInfos) : this() 
        {
            ShowOkButton();
            LimitGeneratorInfos = limitGeneratorInfos;

            foreach (var limitGeneratorInfo in LimitGeneratorInfos)
            {
                var listData = new ListData();

                List<string> columnNames = new List<string>() { "Error Number", "Signal Name", "Limit Name" };
                List<System.Type> columnDataTypes = new List<System.Type>() { typeof(int), typeof(string), typeof(string) };
                var rowsData = new List<List<object>>();
                // Rows pair ConflictingLimits[i] with ConflictingSignals[i] by position. The loop
                // counts limits, so the signal list must be at least as long.
                for (int i = 0; i < limitGeneratorInfo.ConflictingLimits.Count; i++)
                {
                    rowsData.Add(new List<object>()
                    {
                        limitGeneratorInfo.ConflictingLimits[i].ErrorNumber,
                        limitGeneratorInfo.ConflictingSignals[i].Name,
                        limitGeneratorInfo.ConflictingLimits[i].Name
                    });
                }

                // The table is first created with the three typed columns, then filled row by row
                // in the order built above.
                listData.Data = CreateDataTable(columnNames, columnDataTypes);
                listData.Data = FillDataTable(listData.Data, rowsData);
                listData.HeaderText = $"{Resources.Resources.TXT_DUT_TYPE}: {limitGeneratorInfo.DutType.Name}";

                this.ListData.Add(listData);
            }

            // Only the first result is used for the header, and its GeneratedErrorNumbers must not
            // be empty, or indexing throws.
            if (LimitGeneratorInfos.Count > 0)
            {
                this.MainHeaderText = string.Format(Resources.Resources.ERR_LIM_GEN1, 
                    LimitGeneratorInfos[0].GeneratedErrorNumbers[0],
                    LimitGeneratorInfos[0].GeneratedErrorNumbers[LimitGeneratorInfos[0].GeneratedErrorNumbers.Count - 1]);

                this.MainFooterText = Resources.Resources.ERR_LIM_GEN2;
            }
        }
    }
}
