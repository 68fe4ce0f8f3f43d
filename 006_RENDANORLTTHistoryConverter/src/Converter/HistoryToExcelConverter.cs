/*
 * Turns one or more delimited history text files into a single xlsx workbook with EPPlus. The
 * workbook holds a History sheet with every row in the chosen date range, typed as numbers where
 * possible, plus optional error overview sheets and a stacked column chart. Execute filters the
 * files and checks the target folder, prefetches the header and date range, and shows a preview
 * dialog. It then runs ConvertToExcel on the base class's background worker behind a modal
 * progress window. While rows are written they feed PerDutOverview and TotalOverview, which the
 * overview builders read afterwards, and AddAdditionalColumns runs last because it shifts the
 * configured History column positions.
 */
using RENDANOR.Common;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.HistoryConverter.ViewModels;
using RENDANOR.LTT.HistoryConverter.Views;
using OfficeOpenXml;
using OfficeOpenXml.Drawing.Chart;
using OfficeOpenXml.Style;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Forms;

namespace RENDANOR.LTT.HistoryConverter.Converter
{
    /// <summary>
    /// Converts a given history csv file (or multiple files) into a excel file.
    /// </summary>
    public class HistoryToExcelConverter : HistoryConversionBase
    {
        #region Constants
        /// <summary>
        /// Worksheet names; ConvertToExcel adds the sheets in this order, which is also their tab
        /// order in the saved workbook.
        /// </summary>
        const string OverViewTotalSheetName = "Error Overview (Total)";
        const string OverViewDutSheetName = "Error Overview (per DUT)";
        const string OverViewDiagramSheetName = "Histogram";
        const string HistoryDataSheetName = "History";

        /// <summary>
        /// Upper bound for the summed prefetch row count; reaching it makes Execute offer a trimmed
        /// file selection instead of converting.
        /// </summary>
        const int MAX_EXCEL_ROWS = 1000000;
        const int MAX_COL_WIDTH = 40;
        #endregion

        /// <summary>
        /// Result of the latest PreFetchInfo call, replaced on every call.
        /// </summary>
        private HistoryConversionInfo _histInfo;

        /// <summary>
        /// One entry per distinct serial number in first-seen order, filled while rows are written
        /// and read by BuildErrorOverviewPerDUT; Execute clears it before each conversion.
        /// </summary>
        List<OverviewEntry> PerDutOverview = new List<OverviewEntry>();

        /// <summary>
        /// Collects every valid measurement across all files and DUTs; its sorted measurements give
        /// the rows of both overview sheets and the chart data.
        /// </summary>
        OverviewEntry TotalOverview = new OverviewEntry();

        /// <summary>
        /// 1-based History sheet row for the next value; it carries on from file to file so all
        /// files append to one sheet, with row 1 holding the header.
        /// </summary>
        int _currentRow;

        string SourcePath = "";

        /// <summary>
        /// Set when the worker sees a cancellation request, so the finally block in ConvertToExcel
        /// disposes the package without saving it.
        /// </summary>
        bool _cancel;

        /// <summary>
        /// Decimal separator picked in the preview dialog; ReadHistoryFile rewrites the other
        /// separator (',' when this is '.', otherwise '.') to this one in numeric columns.
        /// </summary>
        char _numberDelimiter = '.';

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="sourcePath">The path of the file which should be converted.</param>
        public HistoryToExcelConverter(string sourcePath)
        {
            SourcePath = sourcePath;
        }

        /// <summary>
        /// Start conversion execution.
        /// </summary>
        /// <param name="fileList">List of all selected history files</param>
        /// <returns>List of converted history files</returns>
        public override List<string> Execute(List<string> fileList)
        {
            // Stays empty unless the user accepts a trimmed selection, so the caller gets back
            // either an empty list or the subset of files that fits under the row limit.
            List<string> returnedList = new List<string>();
            HistoryConversionInfo info = null;
            string targetPath = Properties.Settings.Default.LastSelectedTargetPath;
            string targetFile = Properties.Settings.Default.Filename;

            //Load column configration
            LoadColumnConfiguration(Properties.Settings.Default.LastSelectedConfigurationFile);

            // Drops files whose layout does not match the loaded column configuration, editing the
            // caller's list in place; if every file is dropped, PreFetchInfo returns null and
            // nothing is converted.
            CheckColumnConfiguration(fileList);

            //Prefetch info
            info = PreFetchInfo(fileList);
            if (info == null)
            {
                return returnedList;
            }

            // Directory.Exists is false for a null or empty path, so an unset setting is also
            // caught by this first test.
            if (!Directory.Exists(targetPath) || string.IsNullOrEmpty(targetPath))
            {
                System.Windows.MessageBox.Show("Target filename or path not valid!", "History Converter", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                return returnedList;
            }
            info.TargetPath = targetPath;
            info.TargetFileName = targetFile;

            //check row amount
            if (info.TotalNumberOfRows > 0)
            {
                // The prefetch count includes one header line per file, so this compares slightly
                // more than the data rows against the limit.
                if (info.TotalNumberOfRows >= MAX_EXCEL_ROWS)
                {
                    string warning = string.Format("The selected files contain too many rows ({0}).", info.TotalNumberOfRows) + Environment.NewLine +
                                     string.Format("You can only select data with a maximum of {0} rows.", MAX_EXCEL_ROWS) + Environment.NewLine +
                                     "Should the maximum amount of files automatically be selected?";
                    if (System.Windows.MessageBox.Show(warning, "History Converter", System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                    {
                        //Return the maximum number of files
                        int entriesPerFile = info.TotalNumberOfRows / fileList.Count;
                        // Example: 2,500,000 rows in 10 files gives 250,000 rows per file, so with
                        // the 1,000,000 limit the first 4 files are returned; the estimate treats
                        // all files as equally long.
                        int maxNumFiles = MAX_EXCEL_ROWS / entriesPerFile;
                        returnedList = fileList.Take(maxNumFiles).ToList();
                        return returnedList;
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Please select fewer files to convert.", "History Converter", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                        return returnedList;
                    }
                }

                AppLog.Info(string.Format("Processing {0} lines of history data", info.TotalNumberOfRows));

                // Overview entries from an earlier run are cleared before each conversion.
                PerDutOverview.Clear();
                TotalOverview = new OverviewEntry();
                // The preview receives the prefetched info; conversion starts only when the dialog
                // closes with a true result, and the separator chosen there is copied first
                // because ReadHistoryFile reads it on the worker.
                var window = new ExcelPreView();
                var vm = new ExcelPreViewModel(info);
                window.DataContext = vm;
                window.ShowDialog();
                if (window.DialogResult.HasValue)
                {
                    if (window.DialogResult.Value)
                    {
                        _numberDelimiter = vm.DecDelimiter;
                        StartConversionThread(info);
                    }
                }
            }

            return returnedList;
        }


        /// <summary>
        /// Prefetch all header information of all files and calculates number of all rows.
        /// </summary>
        /// <param name="fileList">All file names for conversion.</param>
        /// <returns>Information of all files.</returns>
        HistoryConversionInfo PreFetchInfo(List<string> fileList)
        {
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();

            // A fresh info object per call, so totals and dates from an earlier selection do not
            // carry over.
            _histInfo = new HistoryConversionInfo();
            if (fileList.Count() == 0)
            {
                return null;
            }

            _histInfo.FileList = fileList;
            // Only the first file's header is read here; ConvertHistoryFile later requires every
            // file to repeat this exact line. Shared read/write access lets files that another
            // process still has open for writing be read.
            using (var reader = new FileStream(fileList[0], FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var sr = new StreamReader(reader, Encoding.GetEncoding(1252)))
            {
                //get header information
                if ((_histInfo.Header = sr.ReadLine()) != null)
                {
                    // The header is split on every character of Delimiter, so a multi-character
                    // Delimiter acts as a set of single-character separators.
                    _histInfo.ColumnNames = _histInfo.Header.Split(Delimiter.ToCharArray());
                    if (_histInfo.ColumnNames.Length == 0)
                    {
                        throw new Exception(string.Format("Processed file '{0}' does not contain a valid column header.", fileList[0]));
                    }
                }
                else
                {
                    // An empty first file aborts the prefetch with an exception rather than
                    // returning null.
                    throw new Exception(string.Format("Processed file '{0}' is empty.", fileList[0]));
                }
            }

            //get number of total lines to process (this should also determine the total progress)
            GetTotalNumberOfLinesToProcess(_histInfo);

            stopWatch.Stop();
            AppLog.Info("Prefetch data completed in " + stopWatch.ElapsedMilliseconds + " ms");
            return _histInfo;
        }

        /// <summary>
        /// Starts the conversion in a separate worker thread.
        /// </summary>
        /// <param name="info">Information about all files which should be converted.</param>
        void StartConversionThread(HistoryConversionInfo info)
        {
            //use 'busy' flag
            if (worker != null && worker.IsBusy)
            {
                // Only one conversion may run at a time on the shared worker.
                throw new InvalidOperationException("Converter is currently busy.");
            }

            // The progress window's data context is this converter, whose CurrentProgress,
            // MaxProgress and IsIndeterminate the worker updates; the completion handler fills the
            // bar and closes the window, which ends the ShowDialog call below.
            progressWindow.DataContext = this;
            worker.RunWorkerCompleted += (sender, e) => {
                CurrentProgress = MaxProgress = 100;
                IsIndeterminate = false;
                progressWindow.Close();
                // An exception thrown in DoWork arrives here as e.Error and is rethrown wrapped
                // after the window has been closed.
                if (e.Error !=null)
                    throw new Exception("An exception occured during conversion!", e.Error);
            };
            worker.DoWork += ConvertToExcel;
            // The info object reaches ConvertToExcel through DoWorkEventArgs.Argument.
            worker.RunWorkerAsync(info);

            //Start modal progress dialog
            progressWindow.ShowDialog();

            // ShowDialog blocks until the window closes; a false result requests cancellation,
            // which ConvertToExcel checks only after each whole file.
            if (!progressWindow.DialogResult.Value)
            {
                //Cancel conversion
                worker.CancelAsync();
            }
        }

        /// <summary>
        /// Conversion of a history file into an excel file.
        /// </summary>
        /// <param name="sender">Converter object instance.</param>
        /// <param name="args">Conversion information.</param>
        void ConvertToExcel(object sender, DoWorkEventArgs args)
        {
            // Runs on the worker thread. Resetting _currentRow to 1 makes the first converted file
            // write the header row, and progress is counted in rows up to the prefetched total.
            HistoryConversionInfo info = args.Argument as HistoryConversionInfo;
            _cancel = false;
            _currentRow = 1;

            CurrentProgress = 0;
            MaxProgress = info.TotalNumberOfRows;

            if (info.FileList.Count() == 0)
            {
                return;
            }

            // The package is created only after the empty-list check, and the finally block always
            // disposes it, saving first unless the run was cancelled, so an exception in the try
            // block still leads to saving what was built so far.
            ExcelPackage excel = new ExcelPackage();
            try
            {
                //Prepare target file
                DirectoryInfo targetDir = new DirectoryInfo(info.TargetPath);
                // The .xlsx extension is appended to the configured file name.
                string fileName = info.TargetFileName + ".xlsx";
                excel.File = new FileInfo(targetDir.FullName + "\\\\" + fileName);

                //Generation of sheets first
                ExcelWorksheet wsTotalOverview = excel.Workbook.Worksheets.Add(OverViewTotalSheetName);
                // All four sheets are created before any data is written, so the tab order is
                // fixed even when the overviews are skipped and their sheets stay empty.
                ExcelWorksheet wsDUTOverview = excel.Workbook.Worksheets.Add(OverViewDutSheetName);
                ExcelChartsheet wsChart = excel.Workbook.Worksheets.AddChart(OverViewDiagramSheetName, eChartType.ColumnStacked);
                ExcelWorksheet wsHistory = excel.Workbook.Worksheets.Add(HistoryDataSheetName);

                //Start data conversion
                Stopwatch stopWatch = new Stopwatch();
                stopWatch.Start();
                foreach (string path in info.FileList)
                {
                    //Convert each selected file 
                    ConvertHistoryFile(path, info, wsHistory);

                    // Cancellation is polled once per file, so the current file always finishes
                    // first; returning here skips the overviews and, through _cancel, the save.
                    if (worker.CancellationPending)
                    {
                        _cancel = true;
                        args.Cancel = true;
                        return;
                    }
                }

                stopWatch.Stop();
                AppLog.Info("Converted history data in " + stopWatch.ElapsedMilliseconds + " ms");

                stopWatch.Restart();

                // Both overviews and the chart are built only on request; otherwise their sheets
                // remain blank in the workbook.
                if (info.GenErrorOverView)
                {
                    BuildErrorOverviewTotal(wsTotalOverview);

                    // Runs before AddAdditionalColumns because it reads the History sheet at the
                    // configured column positions, which the inserted date-time column would
                    // shift.
                    BuildErrorOverviewPerDUT(wsDUTOverview, wsHistory);

                    //build chart
                    ExcelRange e1 = wsTotalOverview.Cells[3, 4, wsTotalOverview.Dimension.Rows, 4];
                    ExcelRange e2 = wsTotalOverview.Cells[3, 2, wsTotalOverview.Dimension.Rows, 2];
                    wsChart.Chart.Series.Add(e1.FullAddress, e2.FullAddress);
                    wsChart.Chart.Series[0].Header = wsTotalOverview.Cells[2, 2].Text.ToString();

                    //overview formatting
                    wsTotalOverview.View.ShowGridLines = false;
                    wsTotalOverview.View.ZoomScale = 110;
                    wsTotalOverview.Cells.Style.Font.Size = 9;

                    wsDUTOverview.View.ShowGridLines = false;
                    wsDUTOverview.View.ZoomScale = 110;
                    wsDUTOverview.Cells.Style.Font.Size = 9;
                }

                //Show progress bar in indeterminate state during post processing
                CurrentProgress = MaxProgress = 100;
                IsIndeterminate = true;

                // Inserts the combined date-time column at position 3 of the History sheet; from
                // here on the sheet's columns no longer line up with the configured indices.
                AddAdditionalColumns(wsHistory);

                wsHistory.View.ZoomScale = 100;
                // FreezePanes(2, 1) keeps the header in row 1 visible while scrolling, without
                // freezing any column.
                wsHistory.View.FreezePanes(2, 1);
                wsHistory.Cells.Style.Font.Size = 8;

                //Insert auto filter in first column
                wsHistory.Cells[wsHistory.Dimension.Address].AutoFilter = true;

                // Makes the total overview the selected sheet when the workbook is opened.
                wsTotalOverview.Select();

                stopWatch.Stop();
                AppLog.Info("Post processing done in " + stopWatch.ElapsedMilliseconds + " ms");
            }
            finally
            {
                //show progress bar in indeterminate state during save
                CurrentProgress = MaxProgress = 100;
                IsIndeterminate = true;

                //Save excel file and free resources afterwards
                Stopwatch stopWatch = new Stopwatch();
                stopWatch.Start();
                // _cancel is set only in the cancellation branch, so completed runs and runs that
                // threw are both saved here.
                if (!_cancel)
                {
                    excel.Save();
                }
                excel.Dispose();
                stopWatch.Stop();
                AppLog.Info("File saved in " + stopWatch.ElapsedMilliseconds + " ms");
            }
        }

        /// <summary>
        /// Calculates the total lines to process.
        /// </summary>
        /// <param name="info">File information for all selected files.</param>
        void GetTotalNumberOfLinesToProcess(HistoryConversionInfo info)
        {
            // Each file is read whole and split on every LineTermination character with empty
            // entries removed, so a multi-character terminator yields no blank lines; the count
            // includes the header line.
            for (int i = 0; i < info.FileList.Count; i++)
            {
                string[] lines;
                using (var reader = new FileStream(info.FileList[i], FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var sr = new StreamReader(reader))
                {
                    lines = sr.ReadToEnd().Split(LineTermination.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                }

                // Trailing lines shorter than 5 characters are treated as incomplete and dropped
                // from both the count and the end-date lookup, so the last line of at least 5
                // characters provides ToDate.
                int numberOfLines = lines.Length;

                //There are case were the last line does not contain all information
                if (lines.Length > 0)
                {
                    //Will check the legth of the last line after converting from timestamps to DateTime.
                    while (lines[numberOfLines - 1].Length < 5)
                    {
                        --numberOfLines;
                    }
                }
                info.TotalNumberOfRows += numberOfLines;

                // A date range needs at least one data line after the header; a header-only file
                // still adds to the row count but leaves FromDate and ToDate untouched.
                if(lines.Length > 1)
                {
                    //Get DateTime information for file range
                    string[] columns = lines[1].Split(Delimiter.ToCharArray());
                    // Date and Time positions come from the column configuration; dates parse as
                    // dd.MM.yyyy or MM/dd/yyyy and times with '.' or ':' before the fraction, e.g.
                    // '12:30:15:50' gives 500 ms because 'ff' reads hundredths.
                    string fromDate = columns[HistoryConversionBase.ColumnConfig.GetIndex(HistoryColumnID.Date)],
                           fromTime = columns[HistoryConversionBase.ColumnConfig.GetIndex(HistoryColumnID.Time)];
                    DateTime d1 = DateTime.ParseExact(fromDate, new string[] { "dd.MM.yyyy",
                                                                               "MM/dd/yyyy"
                                                                             }, 
                                                                             System.Globalization.CultureInfo.InvariantCulture, 
                                                                             System.Globalization.DateTimeStyles.None);

                    DateTime t = DateTime.ParseExact(fromTime,
                                                    new string[] { "HH:mm:ss.fff",
                                                                   "HH:mm:ss:fff",
                                                                   "HH:mm:ss:ff"
                                                                 },
                                                    System.Globalization.CultureInfo.InvariantCulture,
                                                    System.Globalization.DateTimeStyles.None);
                    // The parsed date is at midnight, so adding the hour-to-millisecond span of
                    // the parsed time gives the full timestamp.
                    d1 = d1.Add(new TimeSpan(0, t.Hour, t.Minute, t.Second, t.Millisecond));

                    // The i == 0 test lets the first file's start replace the initial FromDate
                    // unconditionally; later files can only move it earlier, while ToDate below
                    // only ever moves later.
                    if (info.FromDate > d1 || i == 0)
                    {
                        info.FromDate = d1;
                    }

                    //The last line may contain faulty data
                    columns = lines[numberOfLines - 1].Split(Delimiter.ToCharArray());
                    string toDate = columns[HistoryConversionBase.ColumnConfig.GetIndex(HistoryColumnID.Date)],
                           toTime = columns[HistoryConversionBase.ColumnConfig.GetIndex(HistoryColumnID.Time)];
                    DateTime d2 = DateTime.ParseExact(toDate, new string[] { "dd.MM.yyyy",
                                                                               "MM/dd/yyyy"
                                                                             },
                                                                             System.Globalization.CultureInfo.InvariantCulture,
                                                                             System.Globalization.DateTimeStyles.None);

                    t = DateTime.ParseExact(toTime,
                                            new string[] { "HH:mm:ss.fff",
                                                                   "HH:mm:ss:fff",
                                                                   "HH:mm:ss:ff"
                                                                 },
                                            System.Globalization.CultureInfo.InvariantCulture,
                                            System.Globalization.DateTimeStyles.None);
                    d2 = d2.Add(new TimeSpan(0, t.Hour, t.Minute, t.Second, t.Millisecond));

                    if (info.ToDate < d2)
                    {
                        info.ToDate = d2;
                    }
                }
            }
        }

        /// <summary>
        /// Converts a history file into an excel file.
        /// </summary>
        /// <param name="path">Path to the csv file (source file).</param>
        /// <param name="info">Settings for the conversion.</param>
        /// <param name="wsHistory">Target excel sheet.</param>
        void ConvertHistoryFile(string path, HistoryConversionInfo info, ExcelWorksheet wsHistory)
        {
            // Writes one file's rows to the History sheet from _currentRow on and feeds both
            // overviews along the way; the column-type arrays below hold 1-based indices because
            // the write loop counts columns from 1.
            int colIndex = 1;
            string line = null;

            //Integer columns
            int[] intColIndizes = new int[] {   Get1BasedColumnIndex(HistoryColumnID.Cycle),
                                                Get1BasedColumnIndex(HistoryColumnID.ActualValue),
                                                Get1BasedColumnIndex(HistoryColumnID.Max),
                                                Get1BasedColumnIndex(HistoryColumnID.Station),
                                                Get1BasedColumnIndex(HistoryColumnID.MeasId)
                                            };

            //Double columns (load profile and device position columns have no counterpart in
            //the LTT history layout; undefined matches no column)
            int[] doubleColIndizes = new int[] { Get1BasedColumnIndex(HistoryColumnID.undefined),
                                                 Get1BasedColumnIndex(HistoryColumnID.undefined),
                                                 Get1BasedColumnIndex(HistoryColumnID.undefined),
                                                 Get1BasedColumnIndex(HistoryColumnID.undefined),
                                                 Get1BasedColumnIndex(HistoryColumnID.undefined)
                                               };

            //Seconds columns (the panel open time has no counterpart in the LTT history layout)
            int[] timeInSecondsbasedColIndizes = new int[] { Get1BasedColumnIndex(HistoryColumnID.SwTime),
                                                             Get1BasedColumnIndex(HistoryColumnID.undefined)
                                                           };

            // Every Step column (the layout's only repeatable, custom-named column) is a custom
            // column, found by its 1-based position in the definitions.
            int[] customColIndizes = HistoryConversionBase.ColumnConfig.ColumnDefinitions.Where(x => x.ID == HistoryColumnID.Step).Select(x => HistoryConversionBase.ColumnConfig.ColumnDefinitions.IndexOf(x) + 1).ToArray();

            //Convert Info indizes (if not changed within the configuration this will just be ascending)
            int[] doubleColIndex0Based = ToZeroBase(doubleColIndizes);
            // ReadHistoryFile indexes split values from 0, so the double and custom sets are
            // shifted down by one for it, e.g. configured position 4 becomes index 3.
            int[] customColIndex0Based = ToZeroBase(customColIndizes);

            using (var reader = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var sr = new StreamReader(reader, Encoding.GetEncoding(1252)))
            {
                //get header information
                line = sr.ReadLine();
                // A file with no lines is skipped without error; an empty first file never gets
                // here because PreFetchInfo already threw.
                if (line == null)
                {
                    return;
                }

                // Every file must repeat the first file's header character for character; one
                // mismatch throws and ends the whole conversion through the worker's error path.
                if(!line.Equals(info.Header))
                { 
                    throw new System.Exception(string.Format("This file {0} does not have the same header as the previous files. The conversion will be aborted.", Path.GetFileName(path)));
                }

                //get data lines
                AppLog.Debug("Processing file " + Path.GetFileName(path) + " ...");

                //add header
                if (_currentRow == 1)
                {
                    // Only the first converted file writes the header, because _currentRow is 1
                    // only before any row has been written.
                    AppLog.Debug("Add Header: " + info.Header);
                    colIndex = 1;
                    foreach (string column in info.ColumnNames)
                    {
                        wsHistory.Cells[_currentRow, colIndex++].Value = column;
                    }
                    _currentRow++;
                }

                //Read refined data from history file
                List<string[]> readValues = ReadHistoryFile(sr, info, doubleColIndex0Based, customColIndex0Based);
                // A file whose rows all fall outside the date range or fail to parse contributes
                // nothing, and _currentRow stays where it was.
                if (readValues.Count() == 0)
                {
                    return;
                }

                foreach (string[] values in readValues)
                {
                    try
                    {
                        // The DUT entry is created before CollectOverviewData looks it up, so even
                        // the first row of a new serial number is counted for that DUT.
                        AddPerDutOverviewEntry(reader, values);

                        CollectOverviewData(values);

                        colIndex = 1;
                        // Column sets are checked in a fixed order: time-in-seconds, integer,
                        // double, custom, then plain text, so an index listed in two sets is
                        // handled by the first match; blank cells are written unchanged.
                        for (; colIndex < values.Length + 1; colIndex++)
                        {
                            string cellText = values[colIndex - 1];
                            if (string.IsNullOrWhiteSpace(cellText))
                            {
                                wsHistory.SetValue(_currentRow, colIndex, cellText);
                                continue;
                            }

                            if (timeInSecondsbasedColIndizes.Contains(colIndex))
                            {
                                //Time column
                                if (info.TimeInSeconds)
                                {
                                    // With TimeInSeconds set, '12h:30:15' becomes 45015 seconds; a
                                    // value that does not split into three parts keeps its text,
                                    // and AddIntValue stores any non-integer as text too.
                                    AddIntValue(TotalHoursToSeconds(cellText) ?? cellText, _currentRow, colIndex, wsHistory);
                                }
                                else
                                {
                                    wsHistory.SetValue(_currentRow, colIndex, cellText);
                                }

                            }
                            else if (intColIndizes.Contains(colIndex))
                            {
                                //Integer column
                                AddIntValue(cellText, _currentRow, colIndex, wsHistory);
                            }
                            else if (doubleColIndizes.Contains(colIndex))
                            {
                                //Double column
                                AddDoubleValue(cellText, _currentRow, colIndex, wsHistory);
                            }
                            else if (customColIndizes.Contains(colIndex))
                            {
                                //Custom column
                                AddCustomValue(cellText, _currentRow, colIndex, wsHistory);

                            }
                            else
                            {
                                wsHistory.SetValue(_currentRow, colIndex, cellText);
                            }
                        }
                        _currentRow++;
                    }
                    catch(Exception ex)
                    {
                        // Any failure in a row, including the overview lookups, is rethrown with
                        // the sheet row it was meant for, which stops the conversion.
                        throw new Exception(string.Format("Error during conversion of row {0}", _currentRow), ex);
                    }
                }

                AppLog.Debug(string.Format("current row is #{0}", _currentRow));
            }
        }


        /// <summary>
        /// Creates the overview entry for a serial number only the first time it is seen, so
        /// station, cable, axis and type all come from that DUT's first row.
        /// </summary>
        void AddPerDutOverviewEntry(FileStream fs, string[] values)
        {
            //We show each individual measurement
            OverviewEntry entry = PerDutOverview.FirstOrDefault(x => x.DUTName == GetValue(values, HistoryColumnID.SerialNo));
            if (entry == null)
            {
                //Split the filename 
                string[] fileParts = Path.GetFileName(fs.Name).Split(new string[] { IsLegacyHistoryFormat ? "_" : "__" }, StringSplitOptions.None);


                // Convert.ToInt32 throws on an empty or non-numeric station value, which
                // ConvertHistoryFile reports with the row number.
                entry = new OverviewEntry { TestStation = Convert.ToInt32(GetValue(values, HistoryColumnID.Station)),
                                            ProjectID = fileParts.Length > 0 ? fileParts[0] : "",
                                            TestorderID = fileParts.Length > 1 ? fileParts[1] : "",
                                            CableID = GetValue(values, HistoryColumnID.CableId),
                                            VibrationAxis = GetValue(values, HistoryColumnID.VibrationAxis),
                                            DUTType = GetValue(values, HistoryColumnID.DutType),
                                            DUTName = GetValue(values, HistoryColumnID.SerialNo)
                };
                PerDutOverview.Add(entry);
            }
        }

        /// <summary>
        /// Adds each valid measurement twice: to the DUT entry with the row's serial number when
        /// one exists, and always to the total overview.
        /// </summary>
        void CollectOverviewData(string[] values)
        {
            Measurement meas;
            if (IsValidMeasurement(values, out meas))
            {
                OverviewEntry entry = PerDutOverview.FirstOrDefault(x => x.DUTName == GetValue(values, HistoryColumnID.SerialNo));
                if (entry != null)
                {
                    entry.AddMeasurement(meas);
                }
                TotalOverview.AddMeasurement(meas);
            }
        }

        /// <summary>
        /// Reads the rest of the stream after the header, keeps rows whose timestamp lies in the
        /// inclusive range FromDate to ToDate, and normalises decimal separators; a row that fails
        /// to split, index or parse is logged and skipped without stopping the file.
        /// </summary>
        List<string[]> ReadHistoryFile(StreamReader sr, HistoryConversionInfo info, int[] doubleColIndizes, int[] customColIndizes)
        {
            List<string[]> values = new List<string[]>();
            AppLog.Trace("Reading history data ...");
            // Split on each LineTermination character with empty entries dropped, the same way
            // GetTotalNumberOfLinesToProcess counted the rows.
            string[] lines = sr.ReadToEnd().Split(LineTermination.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            int numberOfLines = lines.Length;
            AppLog.Trace("Number of rows is " + numberOfLines.ToString());
            if (numberOfLines == 0)
            {
                return values;
            }

            AppLog.Trace("Copy values into array ...");
            int colIndex = 0;
            // Date and time positions become 0-based indices into the split row.
            int dateColIndex = Get1BasedColumnIndex(HistoryColumnID.Date) - 1;
            int timeColIndex = Get1BasedColumnIndex(HistoryColumnID.Time) - 1;
            for (int i = 0; i < numberOfLines; i++)
            {
                try
                {
                    colIndex = 0;
                    string[] splitLines = lines[i].Split(Delimiter.ToCharArray());

                    //Perform filter, so we only take the requested date and time range
                    string fileDate = splitLines[dateColIndex].ToString(),
                           fileTime = splitLines[timeColIndex].ToString();
                    DateTime fDate = DateTime.ParseExact(fileDate, new string[] { "dd.MM.yyyy", "MM/dd/yyyy" }, 
                                                                              System.Globalization.CultureInfo.InvariantCulture, 
                                                                              System.Globalization.DateTimeStyles.None);

                    DateTime fTime = DateTime.ParseExact(fileTime, new string[] { "HH:mm:ss.fff",
                                                                      "HH:mm:ss:fff",
                                                                      "HH:mm:ss:ff"
                                                                    },
                                                            System.Globalization.CultureInfo.InvariantCulture,
                                                         System.Globalization.DateTimeStyles.None);
                    fDate = fDate.Add(new TimeSpan(0, fTime.Hour, fTime.Minute, fTime.Second, fTime.Millisecond));

                    // Both bounds are inclusive, so a row stamped exactly at FromDate or ToDate is
                    // kept.
                    if (fDate < info.FromDate || fDate > info.ToDate)
                    {
                        continue;
                    }

                    //Copy each value
                    string[] rowValues = new string[splitLines.Length];
                    foreach (string value in splitLines)
                    {
                        string convertedValue = value;
                        // delim is the separator being replaced; e.g. with ',' chosen, '3.25' in a
                        // double column becomes '3,25'.
                        char delim = (_numberDelimiter == '.' ? ',' : '.');
                        if (doubleColIndizes.Contains(colIndex))
                        {
                            convertedValue = value.Replace(delim, _numberDelimiter);
                        }
                        else if (customColIndizes.Contains(colIndex))
                        {
                            // The pattern is unanchored and both digit runs may be empty, so any
                            // custom value containing delim is rewritten, e.g. 'v1.2' becomes
                            // 'v1,2' when ',' is chosen.
                            if(Regex.Match(value, string.Format("[0-9]*[{0}][0-9]*", delim)).Success)
                                convertedValue = value.Replace(delim, _numberDelimiter);
                        }
                        rowValues[colIndex++] = convertedValue;
                    }
                    values.Add(rowValues);

                    // Progress advances only for kept rows, so filtered or skipped rows leave the
                    // bar short of MaxProgress until completion sets it to full.
                    CurrentProgress++;
                }
                catch
                {
                    // i + 1 counts non-empty lines after the header, not sheet rows.
                    AppLog.Info("Skipped row #" + (i + 1) + " (invalid data)");
                }
            }
            return values;
        }

        /// <summary>
        /// Build the total error overview.
        /// </summary>
        /// <param name="sheet">Excel overview sheet.</param>
        void BuildErrorOverviewTotal(ExcelWorksheet sheet)
        {
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();

            CurrentProgress = 0;
            MaxProgress = TotalOverview.Measurements.Count();

            // Each sorted total measurement fills one row from row 3 in columns B to D (number,
            // text, count); the header then goes into row 2 from B to E, with E as an empty
            // Comment column, and row 1 B:C is bordered.
            int rowIndex = 3;
            foreach (Measurement meas in TotalOverview.SortedMeasurements)
            {
                sheet.Cells[rowIndex, 2].Value = meas.MeasID;

                sheet.Cells[rowIndex, 3].Value = meas.Info;

                sheet.Cells[rowIndex, 4].Value = meas.Count;

                sheet.Cells[rowIndex, 2, rowIndex, 4].Style.Border.Left.Style = ExcelBorderStyle.Thin;
                sheet.Cells[rowIndex, 2, rowIndex, 4].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                sheet.Cells[rowIndex, 2, rowIndex, 4].Style.Border.Right.Style = ExcelBorderStyle.Thin;
                sheet.Cells[rowIndex, 2, rowIndex, 4].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;

                rowIndex++;
                CurrentProgress++;
            }

            //Header
            sheet.Cells[2, 2].Value = "Error number";
            sheet.Cells[2, 3].Value = "Error text";
            sheet.Cells[2, 4].Value = "Counter";
            sheet.Cells[2, 5].Value = "Comment";
            sheet.Cells[2, 2, 2, 5].Style.Font.Bold = true;
            sheet.Cells[2, 2, 2, 5].Style.Fill.PatternType = ExcelFillStyle.Solid;
            sheet.Cells[2, 2, 2, 5].Style.Fill.BackgroundColor.SetColor(Color.LightGray);

            sheet.Cells[2, 2, 2, 5].Style.Border.Left.Style = ExcelBorderStyle.Thin;
            sheet.Cells[2, 2, 2, 5].Style.Border.Top.Style = ExcelBorderStyle.Thin;
            sheet.Cells[2, 2, 2, 5].Style.Border.Right.Style = ExcelBorderStyle.Thin;
            sheet.Cells[2, 2, 2, 5].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;

            sheet.Cells[1, 2, 1, 3].Style.Border.Left.Style = ExcelBorderStyle.Thin;
            sheet.Cells[1, 2, 1, 3].Style.Border.Top.Style = ExcelBorderStyle.Thin;
            sheet.Cells[1, 2, 1, 3].Style.Border.Right.Style = ExcelBorderStyle.Thin;
            sheet.Cells[1, 2, 1, 3].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;

            // Columns are auto-fitted first, then B, D and E get fixed widths and row 1 a fixed
            // height from GetTrueColumnWidth, replacing the auto-fit for those columns.
            sheet.Cells[sheet.Dimension.Address].AutoFitColumns();

            //adjust format
            sheet.Row(1).Height = GetTrueColumnWidth(24);
            sheet.Column(2).Width = GetTrueColumnWidth(13);
            sheet.Column(4).Width = GetTrueColumnWidth(6);
            sheet.Column(5).Width = GetTrueColumnWidth(70);


            stopWatch.Stop();
            AppLog.Info("Generated total overview in " + stopWatch.ElapsedMilliseconds + " ms");
        }

        /// <summary>
        /// Build the error overview for each detected DUT.
        /// </summary>
        /// <param name="sheet">Excel overview sheet for each dut.</param>
        void BuildErrorOverviewPerDUT(ExcelWorksheet sheet, ExcelWorksheet historyDataSheet)
        {
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            CurrentProgress = 0;
            // The maximum matches the increments below: one per DUT header column plus one per DUT
            // measurement.
            MaxProgress = PerDutOverview.Count + PerDutOverview.Select(x => x.Measurements.Count).Sum();

            int rowIndex = 0;
            int colIndex = 0;

            // Columns follow ascending test station; OrderBy is stable, so DUTs on the same
            // station keep first-seen order, and the deferred query is re-sorted each time it is
            // enumerated.
            var grouped = PerDutOverview.OrderBy(x => x.TestStation);

            //Name-Headers
            string[] rowNames = new string[] { "Test station",
                                               "Project ID",
                                               "Testorder ID",
                                               "Cable ID",
                                               "Vibration axis",
                                               "DUT type",
                                               "DUT name",
                                               "Runtime / cycle counter"
                                             };

            //Read all fixed header informations like cable id, project id, ...
            rowIndex = 1;
            // Rows 1 to 8 get the labels, each merged over columns A and B, so DUT values for
            // those rows start in column C.
            for (; rowIndex <= rowNames.Length; rowIndex++)
            {
                sheet.SetValue(rowIndex, 1, rowNames[rowIndex - 1]);
                sheet.Cells[rowIndex,1,rowIndex,2].Merge = true;
                sheet.Cells[rowIndex, 1].Style.Font.Bold = true;
                sheet.Cells[rowIndex, 1].Style.Fill.PatternType = ExcelFillStyle.Solid;
                sheet.Cells[rowIndex, 1].Style.Fill.BackgroundColor.SetColor(Color.LightGray);
            }

            //Read error codes
            sheet.SetValue(9, 1, "Error number");
            sheet.Cells[9, 1].Style.Font.Bold = true;
            sheet.SetValue(9, 2, "Error text");
            sheet.Cells[9, 2].Style.Font.Bold = true;

            //Read runtime cycles from history data
            var dutIdColumn = GetColumnByHeaderID(historyDataSheet, HistoryColumnID.SerialNo);

            //Header names
            colIndex = 3;
            foreach (OverviewEntry entry in grouped)
            {
                string runtime = "",
                       cycle = "";
                // Runtime and cycle come from the last History row with this DUT's serial number,
                // read at the configured SwTime and Cycle positions before the date-time column is
                // inserted; a DUT not found there shows ' / '.
                if (dutIdColumn.Any(x => x.Value.Equals(entry.DUTName)))
                {
                    int lastRssRow = dutIdColumn.Last(x => x.Value.Equals(entry.DUTName)).Start.Row;
                    runtime = GetValueByHeaderID(historyDataSheet, lastRssRow, HistoryColumnID.SwTime).ToString();
                    cycle = GetValueByHeaderID(historyDataSheet, lastRssRow, HistoryColumnID.Cycle).ToString();
                }
                // Row 1 is formatted as text before the station number is written into it.
                sheet.Cells[1, colIndex].Style.Numberformat.Format = "@";

                sheet.SetValue(1, colIndex, entry.TestStation);
                sheet.SetValue(2, colIndex, entry.ProjectID);
                sheet.SetValue(3, colIndex, entry.TestorderID);
                sheet.SetValue(4, colIndex, entry.CableID);
                sheet.SetValue(5, colIndex, entry.VibrationAxis);
                sheet.SetValue(6, colIndex, entry.DUTType);
                sheet.SetValue(7, colIndex, entry.DUTName);
                sheet.SetValue(8, colIndex, runtime + " / " + cycle);
                colIndex++;
                CurrentProgress++;
            }

            //Total overview data
            rowIndex = 10;
            colIndex = 3;
            // Rows from 10 list every error of the total overview, so all DUT columns share the
            // same error rows.
            foreach (Measurement meas in TotalOverview.SortedMeasurements)
            {
                AddIntValue(meas.MeasID.ToString(), rowIndex, 1, sheet);
                AddStringValue(meas.Info, rowIndex, 2, sheet);
                rowIndex++;
            }

            //All sorted data
            rowIndex = 10;
            colIndex = 3;
            foreach (OverviewEntry entry in grouped)
            {
                foreach (Measurement meas in entry.SortedMeasurements)
                {
                    // The row is found by comparing column A with the measurement ID; the cast
                    // relies on AddIntValue having stored those IDs as ints. The search spans rows
                    // 10 to 10 plus the total count, and an ID not listed there is skipped.
                    var errorNumberCell = sheet.Cells[10, 1, rowIndex + TotalOverview.SortedMeasurements.Count(), 1].FirstOrDefault(x => x.Value != null && (int)x.Value == meas.MeasID);
                    if (errorNumberCell != null)
                    {
                        AddIntValue(meas.Count.ToString(), errorNumberCell.Start.Row, colIndex, sheet);
                    }
                    CurrentProgress++;
                }
                colIndex++;
            }

            //Set maximum range
            rowIndex = 10 + TotalOverview.SortedMeasurements.Count() - 1;
            colIndex = 3 + grouped.Count() - 1;

            sheet.Cells[9, 1, 9, colIndex].Style.Fill.PatternType = ExcelFillStyle.Solid;
            sheet.Cells[9, 1, 9, colIndex].Style.Fill.BackgroundColor.SetColor(Color.LightGray);

            //Align error number and dut values in the middle
            if (10 <= rowIndex)
            {
                sheet.Cells[10, 1, rowIndex, 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                sheet.Cells[10, 3, rowIndex, colIndex].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            }

            //Set style for overall selection
            sheet.Cells[1, 1, rowIndex, colIndex].Style.Border.Left.Style = ExcelBorderStyle.Thin;
            sheet.Cells[1, 1, rowIndex, colIndex].Style.Border.Top.Style = ExcelBorderStyle.Thin;
            sheet.Cells[1, 1, rowIndex, colIndex].Style.Border.Right.Style = ExcelBorderStyle.Thin;
            sheet.Cells[1, 1, rowIndex, colIndex].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;

            sheet.Cells[1, 1, rowIndex, colIndex].AutoFitColumns();

            sheet.Select("A1");

            stopWatch.Stop();
            AppLog.Info("Generated DUT error overview in " + stopWatch.ElapsedMilliseconds + " ms");
        }

        /// <summary>
        /// Adds additional columns including timestamps for each entry.
        /// </summary>
        /// <param name="sheet"></param>
        private void AddAdditionalColumns(ExcelWorksheet sheet)
        {
            // Inserting one column at position 3 moves the original third column and everything
            // after it one to the right; the date in column 1 and the time in column 2 are then
            // combined row by row into the new column.
            sheet.InsertColumn(3, 1);

            sheet.SetValue(1, 3, "Date & Time");
            for (var i = 2; i <= sheet.Dimension.Rows; i++)
            {
                var cell = sheet.Cells[i, 1];
                var timecell = sheet.Cells[i, 2];
                // The time cell is rewritten in place, so an old-style '12:30:15:7' is stored as
                // '12:30:15.007' in column 2 as well.
                timecell.Value = ConvertOldTimeFormat(timecell.Value);
                string combined = cell.Value?.ToString() + " " + timecell.Value?.ToString();
                // Each data row from 2 to the last used row gets the same date-time display
                // format.
                sheet.Cells[i, 3].Style.Numberformat.Format = "DD.MM.YYYY hh:mm:ss.000";
                sheet.SetValue(i, 3, RENDANOR.Common.Utils.ParseDateAndTime(combined));
            }
        }

        /// <summary>
        /// Only values with exactly four colon-separated parts change: the last part is padded to
        /// three digits and joined with '.', e.g. '8:05:09:45' becomes '8:05:09.045'; anything else
        /// is returned as its text.
        /// </summary>
        string ConvertOldTimeFormat(object value)
        {
            string[] split = value.ToString().Split(':');
            if(split.Length == 4)
            {
                //Add leading 0 to MS
                string ms = split.Last();
                if (ms.Length < 3)
                {
                    ms = ms.PadLeft(3, '0');
                }
                
                return split[0] + ":" + split[1] + ":" + split[2] + "." + ms;
            }
            return value.ToString();
        }

        /// <summary>
        /// Evaluate if given values is a valid measurement.
        /// </summary>
        /// <param name="values">Values of one history csv line.</param>
        /// <param name="meas">Resulting measurement if valid.</param>
        /// <returns>Boolean indicating if this is a valid measurement or not.</returns>
        bool IsValidMeasurement(string[] values, out Measurement meas)
        {
            // meas starts as an empty placeholder; each path below either returns false, returns
            // with meas set by the system or test plan check, or fills in ID and text at the end.
            meas = new Measurement(0, "");
            string key = GetValue(values, HistoryColumnID.MeasId);
            string measInfo = GetValue(values, HistoryColumnID.Info);

            // Rows whose info text contains 'Disabled' never count, in either format.
            if (measInfo.Contains("Disabled"))
                return false;

            //Legacy VIB format has different labels 
            //Structure: HWE #ErrorNumber
            if (IsLegacyHistoryFormat)
            {
                //Split by #
                string[] registeredErrors = new string[] { "HWE", "F -", "digIN", "anaIN", "fIN", "digOUT", "anaOUT", "FOUT", "PWMOUT" };
                // In the legacy format the info text must contain one of these labels, and its
                // first digit run replaces the MeasId value as the key, e.g. 'HWE #1234' gives
                // 1234.
                if (registeredErrors.Any(measInfo.Contains))
                {
                    key = Regex.Match(measInfo, @"\d+").Value;
                }
                else
                {
                    return false;
                }
            }

            //We want to separate SYSTEM ERRORS
            if (IsSystemError(values, out meas))
                return true;

            // Test plan errors are checked after system errors; a row that matches neither falls
            // through to the numeric key.
            if (IsTestplanError(values, out meas))
                return true;

            // Remaining rows count only when the key parses as an int; the info text then becomes
            // the measurement text.
            int errorNumber;
            if (!int.TryParse(key, out errorNumber))
            {
                return false;
            }

            meas.MeasID = errorNumber;
            meas.Info = measInfo;
            return true;
        }

        bool IsSystemError(string[] values, out Measurement meas)
        {
            string measurementName = GetValue(values, HistoryColumnID.Info); //Turbo Ethernet
            string producer = GetValue(values, HistoryColumnID.Category); //VT-System
            string measID = GetValue(values, HistoryColumnID.MeasId);

            // A system error needs the category column to equal the configured System text, a
            // non-empty MeasId, and an info text that is exactly 'SYS-' followed by digits; the
            // digits become the ID and SystemError supplies the text.
            string sysCategoryName = GetCategoryText(HistoryInfoCategory.System);
            if (producer.Equals(sysCategoryName) && measID != "")
            {
                //If the producer is set to syscategory, it should be an system error 
                Match match = Regex.Match(measurementName, @"^SYS-([0-9]+)$"); //SYS-133
                // A digit run too large for Int32 makes Convert.ToInt32 throw, which aborts that
                // row's conversion.
                if (match.Success && match.Groups.Count == 2)
                {
                    //Check if the parsed value is an system error
                    int errorNumber = Convert.ToInt32(match.Groups[1].Value);
                    meas = new Measurement(errorNumber, SystemError.GetSystemErrorText(errorNumber));
                    return true;
                }
            }

            // On any mismatch meas is reset to an empty placeholder, since out parameters must be
            // assigned before returning.
            meas = new Measurement(0, "");
            return false;
        }

        bool IsTestplanError(string[] values, out Measurement meas)
        {
            string infoText = GetValue(values, HistoryColumnID.Info); //Turbo Ethernet
            string producer = GetValue(values, HistoryColumnID.Category);
            string status = GetValue(values, HistoryColumnID.MeasId);

            string testPlanCategorytext = GetCategoryText(HistoryInfoCategory.TESTPLAN);

            // Matches only the TESTPLAN category with info 'TESTPLAN ERROR' and a MeasId of
            // exactly '21'; that status then becomes the ID and SystemError supplies the text.
            if (producer.Equals(testPlanCategorytext) && infoText.Equals("TESTPLAN ERROR") && status == "21") //testplan system interrupted 
            {
                int errorNumber = Convert.ToInt32(status);
                meas = new Measurement(errorNumber, SystemError.GetSystemErrorText(errorNumber));
                return true;
            }
            meas = new Measurement(0, "");
            return false;
        }

        string GetCategoryText(HistoryInfoCategory cat)
        {
            // Falls back to the name of HistoryInfoCategory.Unused when the configuration defines
            // no text for the category, so rows are then compared against that name.
            string value = HistoryInfoCategory.Unused.ToString();
            var catDef =  HistoryConversionBase.ColumnConfig.CategoryDefinitions.FirstOrDefault(x => x.ID == cat);
            if (catDef != null)
            {
                value = catDef.Value;
            }
            return value;
        }

        /// <summary>
        /// Returns the value from a history values collection.
        /// </summary>
        /// <param name="values">Values of a row for all columns.</param>
        /// <param name="colID">Column id</param>
        /// <returns></returns>
        string GetValue(string[] values, HistoryColumnID colID)
        {
            // Returns the value at the configured column, or an empty string when the 0-based
            // index is not above zero or lies past the end of the row, so callers can compare
            // strings without null checks.
            int index0Based = Get1BasedColumnIndex(colID) - 1;
            if (index0Based > 0 && index0Based < values.Length)
            {
                return values[Get1BasedColumnIndex(colID) -1];
            }
            return "";
        }

        /// <summary>
        /// Adds a string value for the given column on the specified row when the value is valid.
        /// </summary>
        /// <param name="value">Cell item value.</param>
        /// <param name="row">Excel sheet index for row.</param>
        /// <param name="col">Excel sheet index for coloum.</param>
        /// <param name="sheet">Excel sheet.</param>
        /// <returns></returns>
        void AddStringValue(string value, int row, int col, ExcelWorksheet sheet)
        {
            sheet.SetValue(row, col, value);
        }

        /// <summary>
        /// Adds an integer value for the given column on the specified row when the value is valid.
        /// </summary>
        /// <param name="value">Cell item value.</param>
        /// <param name="row">Excel sheet index for row.</param>
        /// <param name="col">Excel sheet index for coloum.</param>
        /// <param name="sheet">Excel sheet.</param>
        /// <returns></returns>
        void AddIntValue(string value, int row, int col, ExcelWorksheet sheet)
        {
            // Int32.TryParse uses the current culture; text that does not parse or overflows is
            // kept as a string, so no cell is lost.
            int i = 0;
            if (Int32.TryParse(value, out i))
            {
                sheet.SetValue(row, col, i);
            }
            else
            {
                sheet.SetValue(row, col, value);
            }
        }

        /// <summary>
        /// Adds an double value for the given column on the specified row when the value is valid.
        /// </summary>
        /// <param name="value">Cell item value.</param>
        /// <param name="row">Excel sheet index for row.</param>
        /// <param name="col">Excel sheet index for coloum.</param>
        /// <param name="sheet">Excel sheet.</param>
        /// <returns></returns>
        void AddDoubleValue(string value, int row, int col, ExcelWorksheet sheet)
        {
            // Double.TryParse uses the current culture's number format; text it rejects is stored
            // as a string.
            double d = 0;
            if (Double.TryParse(value, out d))
            {
                sheet.SetValue(row, col, d);
            }
            else
            {
                sheet.SetValue(row, col, value);
            }
        }

        /// <summary>
        /// Adds an custom value for the given column on the specified row when the value is valid.
        /// </summary>
        /// <param name="value">Cell item value.</param>
        /// <param name="row">Excel sheet index for row.</param>
        /// <param name="col">Excel sheet index for coloum.</param>
        /// <param name="sheet">Excel sheet.</param>
        /// <returns></returns>
        void AddCustomValue(string value, int row, int col, ExcelWorksheet sheet)
        {
            //check if number is parsable
            if (Regex.IsMatch(value, @"^\d+$"))
            {
                // Plain digits go to AddIntValue, digits joined by ',' or '.' go to
                // AddDoubleValue, and anything else stays text, e.g. '42' is an int and '1,5'
                // takes the double route, while a sign or spaces as in '-5' keep the value as
                // text.
                AddIntValue(value, row, col, sheet);
            }
            else if (Regex.IsMatch(value, @"^\d+[,.]+\d+$"))
            {
                AddDoubleValue(value, row, col, sheet);
            }
            else
            {
                sheet.SetValue(row, col, value);
            }
        }

        /// <summary>
        /// Returns the range of all values from the given column header information.
        /// </summary>
        /// <param name="sheet">Excel worksheet</param>
        /// <param name="columnID">Column Id</param>
        /// <returns>Excel range of the 1.row and all x.rows</returns>
        ExcelRange GetColumnByHeaderID(ExcelWorksheet sheet, HistoryColumnID columnID)
        {
            // The range covers rows 1 to the sheet's used row count in the configured column,
            // header included; a non-positive index gives null.
            int colIndex = Get1BasedColumnIndex(columnID);
            if (colIndex > 0)
            {
                return sheet.Cells[1, colIndex, sheet.Dimension.Rows, colIndex];
            }
            return null;
        }


        /// <summary>
        /// Returns the column value based on the column id.
        /// </summary>
        /// <param name="sheet">Excel worksheet</param>
        /// <param name="row">Row index</param>
        /// <param name="columnID">Column Id</param>
        /// <returns>The string value if matches, else null</returns>
        object GetValueByHeaderID(ExcelWorksheet sheet, int row, HistoryColumnID columnID)
        {
            // Reads by configured position, so the result fits the configured column only while
            // the sheet's columns still match the configuration.
            int colIndex = Get1BasedColumnIndex(columnID);
            if (colIndex > 0)
            {
                return sheet.Cells[row, colIndex].Value;
            }
            return null;
        }

        /// <summary>
        /// Returns the 1-based column index by the given history column id.
        /// </summary>
        /// <param name="columnID">History Column id</param>
        /// <returns>Column index based on the history column id</returns>
        int Get1BasedColumnIndex(HistoryColumnID columnID)
        {
            //Same as getting the 1-based index
            return HistoryConversionBase.ColumnConfig.GetIndex(columnID) + 1;
        }

        int[] ToZeroBase(int[] array)
        {
            // Returns a new array with every index reduced by one, e.g. {3, 7} becomes {2, 6}; the
            // input array is not changed.
            int[] conv = new int[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                conv[i] = array[i] - 1;
            }
            return conv;
        }

        void CheckColumnConfiguration(List<string> fileList)
        {
            // Files are collected first and removed afterwards because removing items from
            // fileList inside its own foreach would throw. Here the whole LineTermination string
            // is the separator, not each of its characters.
            List<string> unsupportedFiles = new List<string>();
            foreach (var file in fileList)
            {
                string[] lines = File.ReadAllText(file, Encoding.Default).Split(new string[] { LineTermination }, StringSplitOptions.RemoveEmptyEntries);

                if(CheckColumnConfig(lines, HistoryConversionBase.ColumnConfig) != true)
                {
                    unsupportedFiles.Add(file);
                }
            }

            foreach (var unsupportedFile in unsupportedFiles)
            {
                fileList.Remove(unsupportedFile);
            }
        }

        double GetTrueColumnWidth(double width)
        {
            // Worked example for width 13: round(7 × 13) = 91, (91 − 5) / 7 rounds to 12.29, and
            // the leftover 0.71 gives round(4.97) / 7 ≈ 0.714, so about 13.71 is returned. Widths
            // under 1 use the 12-based branches, and a first estimate of 0 or less returns 0.
            double numberOfChar1 = 1;
            if(width >= 1)
            {
                numberOfChar1 = Math.Round(((Math.Round(7 * (width - 0), 0)) - 5) / 7, 2);
            }
            else
            {
                numberOfChar1 = Math.Round(((Math.Round(12 * (width - 0), 0)) - Math.Round(5 * width, 0)) / 12, 2);
            }

            var leftOver = width - numberOfChar1;

            double numberOfChar2 = 0;
            if (width >= 1)
            {
                numberOfChar2 = Math.Round(7 * leftOver - 0, 0) / 7;
            }
            else
            {
                numberOfChar2 = Math.Round(12 * leftOver - 0, 0) / 12 + 0;
            }

            if (numberOfChar1 > 0)
            {
                return width + numberOfChar2;
            }

            return 0;
        }

        /// <summary>
        /// Convert totoal hours to seconds.
        /// </summary>
        /// <param name="value">Value represented by total hours.</param>
        /// <returns>The calculated value in seconds</returns>
        string TotalHoursToSeconds(string value)
        {
            //Remove the h and parse values  
            value = value.Replace("h", "");
            // Every 'h' is stripped first, then exactly three colon-separated integer parts are
            // needed; hours above 23 are allowed, e.g. '100h:00:00' gives 360000. Other shapes
            // return null so the caller keeps the text, while non-numeric parts make
            // Convert.ToInt32 throw.
            string[] splitValues = value.Split(':');
            if (splitValues.Length == 3)
            {
                TimeSpan span = new TimeSpan(0, Convert.ToInt32(splitValues[0]), Convert.ToInt32(splitValues[1]), Convert.ToInt32(splitValues[2]));
                return span.TotalSeconds.ToString();
            }
            return null;
        }
    }
}
