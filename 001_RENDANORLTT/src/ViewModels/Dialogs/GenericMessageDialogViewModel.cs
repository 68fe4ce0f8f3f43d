/*
 * Builds the model for a general-purpose message dialog: title and header, message and footer
 * text, a list of table sections, one of three button layouts, an error or information icon flag,
 * and commands that open or save the error log. The constructors chain, each adding fields on top
 * of the parameterless one. Callers build a section's table with CreateDataTable, fill it with
 * FillDataTable and then add it to ListData. The log commands resolve the error and dialog
 * services only when run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows;
using RENDANOR.LTT.Commands;
using RENDANOR.LTT.Resources;
using RENDANOR.LTT.Services;
using RENDANOR.LTT.Services.DialogService;
using RENDANOR.LTT.Services.ErrorService;
using RENDANOR.LTT.ViewModels.Base;

namespace RENDANOR.LTT.ViewModels.Dialogs
{
    /// <summary>
    /// One table section of the dialog: a heading shown with a DataTable of rows.
    /// </summary>
    public class ListData
    {
        public string HeaderText { get; set; }
        public DataTable Data { get; set; }
    }
    public class GenericMessageDialogViewModel : DialogViewModelBase
    {
        public IList<ListData> ListData { get; set; }
        public string TextData { get; set; }
        public string MainHeaderText { get; set; }
        public string MainFooterText { get; set; }
        public string WindowTitleDialog { get; set; }

        /// <summary>
        /// No button flag is set until a Show method runs, and each Show method sets exactly one of
        /// them to true.
        /// </summary>
        public bool YesNoButton { get; private set; }
        public bool YesNoCancelButton { get; private set; }
        public bool OkButton { get; private set; }
        
        
        

        private bool isErrorImage;
        /// <summary>
        /// Setting true clears IsInformationImage, so at most one icon flag is true. Setting false
        /// leaves the other flag as it is.
        /// </summary>
        public bool IsErrorImage
        {
            get { return isErrorImage; }
            set
            {
                if (value)
                {
                    isErrorImage = true;
                    isInformationImage = false;
                }
                else
                {
                    isErrorImage = false;
                }
            }
        }

        private bool isInformationImage;
        /// <summary>
        /// Mirrors IsErrorImage: true clears the error flag, and false touches only this flag.
        /// </summary>
        public bool IsInformationImage
        {
            get { return isInformationImage; }
            set
            {
                if (value)
                {
                    isInformationImage = true;
                    isErrorImage = false;
                }
                else
                {
                    isInformationImage = false;
                }
            }
        }

        /// <summary>
        /// Starts with an empty section list, no buttons and a fixed default window title that the
        /// other constructors overwrite.
        /// </summary>
        public GenericMessageDialogViewModel()
        {
            ListData = new List<ListData>();
            YesNoButton = false;
            YesNoCancelButton = false;
            OkButton = false;
            WindowTitleDialog = "General Purpose Message Dialog";
        }

        public GenericMessageDialogViewModel(string title, string message) : this()
        {
            WindowTitleDialog = title;
            TextData = message;
        }

        /// <summary>
        /// Runs the title and message constructor first, so all four texts are set and the defaults
        /// still apply to the rest.
        /// </summary>
        public GenericMessageDialogViewModel(string title, string header, string message, string footer) : this(title, message)
        {
            MainHeaderText = header;
            MainFooterText = footer;
        }

        public void ShowYesNoButtons()
        {
            YesNoButton = true;
            YesNoCancelButton = false;
            OkButton = false;
        }

        public void ShowYesNoCancelButtons()
        {
            YesNoButton = false;
            YesNoCancelButton = true;
            OkButton = false;
        }

        public void ShowOkButton()
        {
            YesNoButton = false;
            YesNoCancelButton = false;
            OkButton = true;
        }

        /// <summary>
        /// Creates an empty, read only data table with the given columns
        /// </summary>
        /// <param name="colNames">Column Names</param>
        /// <param name="colTypes">Column Types</param>
        /// <returns></returns>
        public DataTable CreateDataTable(IList<string> colNames, IList<Type> colTypes)
        {
            
            DataTable dataTable = new DataTable();
            // The check runs before any column is added, so a mismatch leaves no half-built table.
            // For example, names {"Code","Text"} with types {int, string} give two read-only
            // columns in that order.
            if (colNames.Count != colTypes.Count)
            {
                throw new InvalidOperationException("Number of Column Names must be the same as the Column Types");
            }
                
            for (int i = 0; i < colNames.Count; i++)
            {
                DataColumn col = new DataColumn();
                col.DataType = colTypes[i];
                col.ColumnName = colNames[i];
                col.ReadOnly = true;
                col.AutoIncrement = false;
                dataTable.Columns.Add(col);
            }
            
            return dataTable;   
        }

        /// <summary>
        /// Each inner list is one row, copied by column position into the given table, which is
        /// then returned. With two columns, data [[1,"a"],[2,"b"]] adds two rows. Entries past the
        /// column count are ignored, and a row shorter than the column count makes the list indexer
        /// throw.
        /// </summary>
        public DataTable FillDataTable(DataTable dataTable, List<List<object>> data)
        {
            foreach (var row in data)
            {
                DataRow rowEntry = dataTable.NewRow();
                for (int i = 0; i < dataTable.Columns.Count; i++)
                {
                    rowEntry[i] = row[i];
                }
                dataTable.Rows.Add(rowEntry);
            }

            return dataTable;
        }
        
        private IUiCommand openCommand;

        /// <summary>
        /// Open the error log with the default application
        /// </summary>
        public IUiCommand OpenCommand
        {
            get
            {
                // Built on first access and reused afterwards, so bindings always get the same
                // command instance.
                if (openCommand == null)
                {
                    openCommand = new UiCommand(Resources.Resources.TXT_OPEN_ERROR_LOG, 
                        Resources.Resources.TXT_OPEN_ERROR_LOG, 
                        new DelegateCommand(x => OpenErrorLog()));
                }
                return openCommand;
            }
        }

        private void OpenErrorLog()
        {
            // The path comes from the error service. If it is null or the file is missing, an
            // error message showing the path is displayed and nothing is opened.
            string filePath = ServiceLocator.Resolve<IErrorService>().LogFile;

            if ((filePath == null) || (!File.Exists(filePath)))
            {
                ServiceLocator.Resolve<IDialogService>().ShowErrorMessage(string.Format("Cannot open error log {0}", filePath));
                return;
            }

            ProcessStartInfo processInfo = new ProcessStartInfo(filePath);
            // Shell execution opens the log in the application associated with its file type
            // instead of trying to run it as a program.
            processInfo.UseShellExecute = true;
            Process.Start(processInfo);
        }

        private IUiCommand saveCommand;
        /// <summary>
        /// Save the contents of the error log.
        /// </summary>
        public IUiCommand SaveCommand
        {
            get
            {
                // Created lazily like OpenCommand. Running it saves through the error service,
                // passing null as the save target.
                if (saveCommand == null)
                {
                    saveCommand = new UiCommand(Resources.Resources.TXT_SAVE_ERROR_LOG,
                        Resources.Resources.TXT_SAVE_ERROR_LOG,
                        new DelegateCommand(x => SaveErrorLog()));
                }
                return saveCommand;
            }
        }

        /// <summary>
        /// Save the error log to disk.
        /// This is an internal implementation using the error service function.
        /// </summary>
        private void SaveErrorLog()
        {
            /// just save to whatever the default is.
            ServiceLocator.Resolve<IErrorService>().SaveData(null);
        }
    }
}
