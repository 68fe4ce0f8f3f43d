/*
 * Provides the shared groundwork for history converters: a column configuration loaded into a
 * static property, progress values that raise change notifications through SetField, and a check
 * of a file's header row against that configuration. Subclasses implement Execute over a list of
 * files and can use the shared BackgroundWorker and ProgressWindow. CheckColumnConfig may switch
 * Delimiter to '|' and set IsLegacyHistoryFormat, so it should run before data rows are split with
 * Delimiter. Because ColumnConfig is static, LoadColumnConfiguration must be called before any
 * header check, and the loaded configuration is shared by every converter instance.
 */
using RENDANOR.LTT.Config;
using RENDANOR.LTT.HistoryConverter.Views;
using NLog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace RENDANOR.LTT.HistoryConverter.Converter
{
    public abstract class HistoryConversionBase : ViewModelBase
    {
        protected  NLog.Logger AppLog = LogManager.GetLogger("ltt.histconv");
        /// <summary>
        /// Starts as ';'. Nothing in this class sets it back, so once a legacy header switches it
        /// to '|', the instance keeps '|'.
        /// </summary>
        private string _delimiter = ";";
        protected BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
        protected bool IsLegacyHistoryFormat;
        protected ProgressWindow progressWindow = new ProgressWindow();
        #region Properties
        double _currentProgress;
        double _maxProgress;
        bool _isIndeterminate;
        protected static LttHistoryColumnConfig ColumnConfig { get; private set; }

        protected HistoryConversionBase()
        {
            
        }

        public double CurrentProgress
        {
            get
            {
                return _currentProgress;
            }

            set
            {
                SetField(ref _currentProgress, value, "CurrentProgress");
            }
        }
        public bool IsIndeterminate
        {
            get
            {
                return _isIndeterminate;
            }

            set
            {
                SetField(ref _isIndeterminate, value, "IsIndeterminate");
            }
        }
        public double MaxProgress
        {
            get
            {
                return _maxProgress;
            }

            set
            {
                SetField(ref _maxProgress, value, "MaxProgress");
            }
        }
        #endregion



        public static void LoadColumnConfiguration(string path)
        {
            // The literal "default" selects ltt_history_config.xml in the current working
            // directory. Any other value is passed through as the file path.
            if (path == "default")
            {
                ColumnConfig = Config.Load<LttHistoryColumnConfig>($"{Environment.CurrentDirectory}\\ltt_history_config.xml");
                return;
            }

            ColumnConfig = Config.Load<LttHistoryColumnConfig>(path);
        }

        public abstract List<string> Execute(List<string> fileList);



        protected virtual string LineTermination
        {
            get
            {
                return "\r\n";
            }
        }
        protected virtual string Delimiter
        {
            get
            {
                return _delimiter;
            }

            set
            {
                _delimiter = value;
            }
        }
        protected bool CheckColumnConfig(string[] rows, LttHistoryColumnConfig ColumnConfig)
        {
            // An empty file has no header row, so it fails by returning false instead of throwing.
            if (rows.Length == 0)
                return false;

            string columns = rows[0];
            // A '|' anywhere in the header marks the legacy format, and that file and later ones
            // are split on '|'.
            if (columns.Contains("|"))
            {
                Delimiter = "|";
                IsLegacyHistoryFormat = true;
                AppLog.Debug($"Changed delimiter to: '|' ");
            }

            // Split treats each character of Delimiter as a separator.
            string[] cols = columns.Split(Delimiter.ToCharArray());
            foreach (HistoryColumnDefinition column in ColumnConfig.ColumnDefinitions)
            {
                // Columns whose ID has no configured index (-1) are not checked.
                int index = ColumnConfig.GetIndex(column.ID);
                if (index > -1)
                {
                    // A name mismatch at the expected position is fatal, except for Step columns,
                    // which only need to appear somewhere in the header.
                    if (cols[index] != column.ColumnName)
                    {
                        // A Step column may appear at any position, as long as its name exists
                        // somewhere in the header (several Step columns share one id).
                        if (column.ID == HistoryColumnID.Step)
                        {
                            if (!cols.Any(e => e == column.ColumnName.ToString()))
                                throw new Exception($"Column configuration does not match.\nColums in file: {columns}\nExpected columns: {string.Join(Delimiter, ColumnConfig.ColumnDefinitions.Select(x => x.ColumnName))}\nFailed with column '{column.ColumnName}'");
                        }
                        else
                            throw new Exception($"Column configuration does not match.\nColums in file: {columns}\nExpected columns: {string.Join(Delimiter, ColumnConfig.ColumnDefinitions.Select(x => x.ColumnName))}\nFailed with column '{column.ColumnName}'");
                    }
                }

            }
            // Reached only when every indexed column matched, because each mismatch throws rather
            // than returning false.
            return true;
        }
    }
}
