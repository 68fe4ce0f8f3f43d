/*
 * Shows the result of an external limit import as a message dialog with an information image and
 * only an OK button. The constructor turns the conflicting, inconsistent and invalid limits of an
 * ExternalLimitImportInfo into three tables with identical columns and adds them to ListData in
 * that order, each with its own header text.
 */
using RENDANOR.LTT.Model.EF;
using System;
using System.Collections.Generic;
using System.Linq;
using RENDANOR.LTT.Resources;

namespace RENDANOR.LTT.ViewModels.Dialogs
{
    public class ExernalLimitImportInfoViewModel : GenericMessageDialogViewModel
    {
        public ExternalLimitImportInfo LimitImportConflicts { get; private set; }

        public ExernalLimitImportInfoViewModel()
        {
            IsInformationImage = true;
            WindowTitleDialog = RENDANOR.LTT.Resources.Resources.TXT_LIM_IMPORT;
        }


        /// <summary>
        /// Chains to the parameterless constructor first, so the image and window title are already
        /// set before the tables are built.
        /// </summary>
        public ExernalLimitImportInfoViewModel(ExternalLimitImportInfo limitImportConflicts) : this()
        {
            ShowOkButton();
            LimitImportConflicts = limitImportConflicts;

            ListData listDataConflicts = new ListData();
            ListData listDataInconsistent = new ListData();
            ListData listDataInvalid = new ListData();

            string SPControlStepName = "Step Name";
            string SPControlSeqName = "Seq Name";

            Type SPControlStepNameType = typeof(string);
            Type SPControlSeqNameType = typeof(string);

            // The header and type lists are shared by all three tables; their order, step name
            // then sequence name, must match the order of values in each row list below.
            List<string> header = new List<string>() { SPControlStepName, SPControlSeqName };
            List<Type> type = new List<Type>() { SPControlStepNameType, SPControlSeqNameType };

            listDataConflicts.Data = base.CreateDataTable(header, type);
            listDataInconsistent.Data = base.CreateDataTable(header, type);
            listDataInvalid.Data = base.CreateDataTable(header, type);

            // Each limit becomes one row of two objects; an empty source list yields a table that
            // has headers but no rows.
            List<List<object>> conflictingLimitSampleTestSteps = LimitImportConflicts.ConflictingLimits.AsEnumerable().Select(x => new List<object> { x.StepName, x.SeqName }).ToList();
            List<List<object>> inconsisteLimitSampleTestSteps = LimitImportConflicts.InconsistentLimits.AsEnumerable().Select(x => new List<object> { x.StepName, x.SeqName }).ToList();
            List<List<object>> invalidLimitSampleTestSteps = LimitImportConflicts.InvalidLimits.AsEnumerable().Select(x => new List<object> { x.StepName, x.SeqName }).ToList();

            // FillDataTable's return value replaces the table created just above, so the
            // header-only table is only the starting point.
            listDataConflicts.Data = FillDataTable(listDataConflicts.Data, conflictingLimitSampleTestSteps);
            listDataInconsistent.Data = FillDataTable(listDataInconsistent.Data, inconsisteLimitSampleTestSteps);
            listDataInvalid.Data = FillDataTable(listDataInvalid.Data, invalidLimitSampleTestSteps);

            listDataConflicts.HeaderText = RENDANOR.LTT.Resources.Resources.ERR_EXT_LIMIT_CONFLICT;
            listDataInconsistent.HeaderText = RENDANOR.LTT.Resources.Resources.ERR_TXT_LIMIT_INCONS;
            listDataInvalid.HeaderText = RENDANOR.LTT.Resources.Resources.ERR_EXT_LIMIT_INVALID;

            // The order of adding sets the order of the sections in the dialog: conflicts, then
            // inconsistent, then invalid.
            ListData.Add(listDataConflicts);
            ListData.Add(listDataInconsistent);
            ListData.Add(listDataInvalid);
        }
    }
}
