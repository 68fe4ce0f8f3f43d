/*
 * Converts delimited history text files into Access .mdb databases through ADOX and ADO, on a
 * BackgroundWorker behind a modal progress window. Execute loads the column configuration and sums
 * the line counts as the progress maximum. Convert then walks the file list: the first file listed
 * from each directory gets a fresh database, the History table and an error-list view, and every
 * file's lines are turned into INSERT statements by GetSqlFromHistoryEntry and run on the open
 * connection. Each Process* helper rewrites one field in place in the shared column array, chosen
 * by comparing its position with ColumnConfig indexes. Every step checks CancellationPending, so
 * closing the window or a failed database setup stops the run.
 */
using ADODB;
using ADOX;
using DevExpress.Xpf.Core;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.HistoryConverter.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using MessageBox = DevExpress.Xpf.Core.DXMessageBox;

namespace RENDANOR.LTT.HistoryConverter.Converter
{
    /// <summary>
    /// Runs the conversion for the file list it is given and reports progress through the
    /// CurrentProgress and MaxProgress members of the base class.
    /// </summary>
    public class HistoryToAccessConverter : HistoryConversionBase
    {
        /// <summary>
        /// Blocks the caller until the progress window closes, then returns the same list it was
        /// given, unchanged.
        /// </summary>
        public override List<string> Execute(List<string> fileList)
        {
            progressWindow.DataContext = this;
            // The column configuration must be loaded before the worker starts, as every Is*Column
            // check and HasColumn read ColumnConfig.
            HistoryConversionBase.LoadColumnConfiguration(Settings.Default.LastSelectedConfigurationFile);

            worker.WorkerSupportsCancellation = true;
            DoWorkEventHandler doWork = (sender, e) =>
            {
                // Cancellation is reported through e.Cancel only when it was requested while
                // Convert ran; Convert itself returns quietly at its next check.
                Convert(worker, fileList);
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                }
            };
            RunWorkerCompletedEventHandler workerCompleted = (sender, e) =>
            {
                // Forces the bar to full, because progress counts only inserted data lines, while
                // the maximum also counts header lines.
                CurrentProgress = MaxProgress;
                progressWindow.Close();

                if (e.Error != null)
                {
                    // Rethrows the worker's exception from the completed handler, so a conversion
                    // failure surfaces after the window has closed.
                    throw e.Error;
                }
            };
            CancelEventHandler windowClosing = (sender, e) =>
            {
                // Closing the window only requests cancellation; Convert stops at its next
                // CancellationPending check.
                worker.CancelAsync();
            };
            try
            {
                foreach (var fileName in fileList)
                {
                    // Adds the raw line count of every file, header and blank lines included, to
                    // the progress maximum.
                    MaxProgress += File.ReadLines(fileName).Count();
                }
                worker.DoWork += doWork;
                worker.RunWorkerCompleted += workerCompleted;
                progressWindow.Closing += windowClosing;
                worker.RunWorkerAsync();
                // ShowDialog blocks until the window is closed by the completed handler or by the
                // user.
                progressWindow.ShowDialog();
            }
            finally
            {
                // Detaches the handlers so they stay attached for this run only, then disposes the
                // worker.
                worker.DoWork -= doWork;
                worker.RunWorkerCompleted -= workerCompleted;
                progressWindow.Closing -= windowClosing;
                worker.Dispose();
            }
            return fileList;
        }

        /// <summary>
        /// Processes files strictly in list order on the worker thread; a new database is begun
        /// only for the first listed file of each directory.
        /// </summary>
        private void Convert(BackgroundWorker worker, List<string> fileList)
        {
            AppLog.Debug(string.Format("Start conversion of {0} files ...", fileList.Count));
            Catalog catalog = null;
            Connection con = new Connection();
            try
            {
                foreach (var file in fileList)
                {
                    bool createNewDb = false;
                    if (worker.CancellationPending)
                    {
                        return;
                    }
                    DirectoryInfo parentDirectory = Directory.GetParent(file);
                    // The first matching item is the earliest listed file from the same directory,
                    // so createNewDb is true only when file is that first one; for [a\1, b\1, a\2]
                    // the values are true, true, false.
                    foreach (var item in fileList)
                    {
                        if (Directory.GetParent(item).FullName == parentDirectory.FullName)
                        {
                            // IndexOf returns the first position, so a path listed twice compares
                            // equal to itself and creates its database again.
                            createNewDb = fileList.IndexOf(file) <= fileList.IndexOf(item);
                            break;
                        }
                    }

                    if (worker.CancellationPending)
                    {
                        return;
                    }
                    if (createNewDb)
                    {
                        if (con != null)
                        {
                            // State 1 is ADO's open state; the previous database's connection is
                            // closed before a new file is created.
                            if (con.State == 1)
                            {
                                con.Close();
                            }
                        }

                        // When the database engine is missing, CreateDbFile requests cancellation
                        // instead of throwing, and the check below stops the loop.
                        catalog = CreateDbFile(file, worker);
                        if (worker.CancellationPending)
                        {
                            return;
                        }
                        // CreateTable also requests cancellation on failure, after closing the
                        // catalog's connection.
                        CreateTable(catalog, worker);

                        if (worker.CancellationPending)
                        {
                            return;
                        }
                        if (con.State != 1)
                        {
                            // The connection opened by Catalog.Create is taken over, so later
                            // inserts and the final close go through it.
                            con = catalog.ActiveConnection as Connection;
                        }
                        CreateErrorListView(catalog, con);
                    }

                    if (worker.CancellationPending)
                    {
                        return;
                    }
                    // Splits on the configured line terminator and drops empty entries, so blank
                    // lines never reach the SQL builder.
                    string[] lines = File.ReadAllText(file).Split(new[] { LineTermination }, StringSplitOptions.RemoveEmptyEntries);
                    AppLog.Debug("Check column configuration");
                    // The column layout of the file is checked against the loaded configuration
                    // before any of its rows are inserted.
                    CheckColumnConfig(lines, HistoryConversionBase.ColumnConfig);
                    AppLog.Debug("Valid");
                    if (worker.CancellationPending)
                    {
                        return;
                    }
                    // Files that create no database write through con, which is the database
                    // opened most recently.
                    AddHistoryDataToAccess(lines, con, worker);
                }
            }
            finally
            {
                // Closes whichever connection is still open, whether the loop ended, returned on
                // cancellation or threw.
                if (con != null)
                {
                    if (con.State == 1)
                    {
                        con.Close();
                    }
                }
                AppLog.Debug("Conversion finished");
            }
        }

        private Catalog CreateDbFile(string file, BackgroundWorker worker)
        {
            // The database name is the path's first five "__"-separated parts, so
            // "C:\d\A__B__C__D__E__F.his" gives "C:\d\A__B__C__D__E.mdb"; a path with fewer than
            // four "__" throws an IndexOutOfRangeException.
            string dbFileName = file.Split(new[] { "__" }, StringSplitOptions.None)[0] + "__" + file.Split(new[] { "__" }, StringSplitOptions.None)[1]
                                                           + "__" + file.Split(new[] { "__" }, StringSplitOptions.None)[2] + "__" + file.Split(new[] { "__" }, StringSplitOptions.None)[3]
                                                           + "__" + file.Split(new[] { "__" }, StringSplitOptions.None)[4] + ".mdb";
            // An existing database of that name is deleted, so rerunning a conversion replaces it
            // rather than appending to it.
            if (File.Exists(dbFileName))
            {
                File.Delete(dbFileName);
            }
            string connString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + dbFileName + ";";
            AppLog.Debug("Create database " + connString);
            Catalog db = new Catalog();
            try
            {
                // Catalog.Create writes the new .mdb through the ACE OLEDB provider and leaves the
                // catalog's ActiveConnection open on it.
                db.Create(connString);
            }
            catch (COMException e)
            {
                // This message text marks the provider as not installed; only that case is handled
                // here.
                if (e.Message.Equals("Class not registered"))
                {
                    string msg = "Unable to create mdb-file. Please make sure Microsoft Access or the Microsoft Access Database Engine Redistributable is installed on this system!";
                    AppLog.Error(e);
                    AppLog.Error(msg);
                    // The message box is shown through the application dispatcher because this
                    // method runs on the worker thread.
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        MessageBox.Show(msg, "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    });
                    // Requests cancellation and still returns the catalog, which has no database
                    // behind it; Convert checks CancellationPending before using it.
                    worker.CancelAsync();
                }
                else
                {
                    // Any other COM failure propagates to the worker and is rethrown by the
                    // completed handler in Execute.
                    throw e;
                }
            }
            AppLog.Debug("Done");
            return db;
        }

        private void CreateTable(Catalog db, BackgroundWorker worker)
        {
            AppLog.Debug("Create database table");
            try
            {
                Table tbl = new Table();

                // The ID column must have ParentCatalog set before its provider-specific
                // AutoIncrement property can be reached.
                Column colID = new Column();
                colID.Name = "ID";
                colID.Type = DataTypeEnum.adInteger;
                colID.ParentCatalog = db;
                Column column = colID;
                column.Properties["AutoIncrement"].Value = true;
                tbl.Columns.Append(column, DataTypeEnum.adVarWChar, 0);
                // The remaining columns appear in the same order as the INSERT column list built
                // in GetSqlFromHistoryEntry.
                tbl.Columns.Append("Action", DataTypeEnum.adWChar, 0);
                tbl.Columns.Append("Date_Time", DataTypeEnum.adDate, 0);
                tbl.Columns.Append("DUT_Number", DataTypeEnum.adWChar, 0);
                tbl.Columns.Append("DUT_Typ", DataTypeEnum.adWChar, 0);
                tbl.Columns.Append("Testplace", DataTypeEnum.adInteger, 0);
                tbl.Columns.Append("Hourmeter_total__h", DataTypeEnum.adDouble, 0);
                tbl.Columns.Append("Hourmeter_el__h", DataTypeEnum.adDouble, 0);
                tbl.Columns.Append("Temp__C", DataTypeEnum.adSingle, 0);
                tbl.Columns.Append("ErrorCounter", DataTypeEnum.adInteger, 0);
                tbl.Columns.Append("Cycles", DataTypeEnum.adSingle, 0);
                tbl.Columns.Append("Errortext", DataTypeEnum.adLongVarWChar, 0);
                tbl.Columns.Append("Supply__V", DataTypeEnum.adSingle, 0);
                tbl.Columns.Append("Actual_Value", DataTypeEnum.adDouble, 0);
                tbl.Columns.Append("Unit", DataTypeEnum.adWChar, 0);
                tbl.Columns.Append("Lower_Nominal_Value", DataTypeEnum.adDouble, 0);
                tbl.Columns.Append("Upper_Nominal_Value", DataTypeEnum.adDouble, 0);
                tbl.Columns.Append("Comment", DataTypeEnum.adLongVarWChar, 0);
                tbl.Columns.Append("Step_Description", DataTypeEnum.adLongVarWChar, 0);
                tbl.Columns.Append("Cable_Harness", DataTypeEnum.adLongVarWChar, 0);
                tbl.Columns.Append("Vibration_Axis", DataTypeEnum.adLongVarWChar, 0);
                tbl.Columns.Append("Mode", DataTypeEnum.adWChar, 0);
                tbl.Columns.Append("TCC1_8", DataTypeEnum.adWChar, 0);
                tbl.Columns.Append("Extra_Text", DataTypeEnum.adLongVarWChar, 0);
                // Every column except the auto-increment ID is made nullable.
                foreach (Column col in tbl.Columns)
                {
                    if (col.Name != "ID")
                    {
                        col.Attributes = ColumnAttributesEnum.adColNullable;
                    }
                }
                tbl.Name = "History";
                tbl.ParentCatalog = db;
                // Appending the table to the catalog creates it in the database file.
                db.Tables.Append(tbl);
            }
            catch
            {
                ((dynamic)db.ActiveConnection).Close();
                // After any failure while defining or appending the table, the connection is
                // closed and cancellation requested, so no rows are inserted.
                worker.CancelAsync();
            }
            AppLog.Debug("Done");
        }

        /// <summary>
        /// Inserts one row per data line, one statement at a time, through the connection opened
        /// for the current database.
        /// </summary>
        private void AddHistoryDataToAccess(string[] lines, Connection con, BackgroundWorker worker)
        {
            AppLog.Debug(string.Format("Insert {0} lines of history data into database", lines.Length));
            foreach (var line in lines)
            {
                //Skip first line with the column names
                if (lines[0] == line)
                {
                    // The comparison is by text, so a later line identical to the header is
                    // skipped too and adds no progress.
                    continue;
                }
                // A null or empty statement means the line is not stored, as
                // GetSqlFromHistoryEntry returns null for a "Disabled:" entry.
                string cursor = GetSqlFromHistoryEntry(line, worker);
                try
                {
                    if (!string.IsNullOrEmpty(cursor))
                    {
                        object recordsAffected = new object();
                        // Option 1 is ADO's adCmdText, so the string runs as a plain SQL
                        // statement.
                        con.Execute(cursor, out recordsAffected, 1);
                        AppLog.Info(cursor);
                    }
                    if (worker.CancellationPending)
                    {
                        break;
                    }
                }
                catch (Exception e)
                {
                    // Wraps any database error with the failing statement so the rethrown
                    // exception shows which line broke.
                    throw new Exception("SQL error in '" + cursor + "'", e);
                }
                // Counts each processed data line, including lines that were skipped as disabled.
                CurrentProgress++;
            }
            AppLog.Debug("Done");
        }


        /// <summary>
        /// Cleans one line's fields in place and builds one INSERT statement whose values follow
        /// the column order of CreateTable.
        /// </summary>
        private string GetSqlFromHistoryEntry(string historyEntry, BackgroundWorker worker)
        {
            string sqlQuery;
            // Every character of Delimiter acts as a separator.
            string[] columns = historyEntry.Split(Delimiter.ToCharArray());
            // columnsOld collects the processed values, while columns serves only to locate each
            // field's position.
            var columnsOld = columns.ToList();
            // The checks run in a fixed order: Time, Preload, numeric, runtime, Info, Category,
            // then plain text; an index missing from the configuration is negative and never
            // matches.
            foreach (var item in columns)
            {
                string column = item;
                // IndexOf finds the first equal value, which is this field because every earlier
                // field has been overwritten with the marker below; for "0;0" the second "0"
                // resolves to index 1.
                int index = Array.IndexOf(columns, column);
                // Double and single quotes are removed from every field because each value is
                // placed inside single quotes in the SQL text.
                if (column.Contains("\""))
                {
                    column = column.Replace("\"", "");
                }
                if (column.Contains("'"))
                {
                    column = column.Replace("'", "");
                }
                columns[index] = column;
                // On cancellation the remaining fields stay raw in columnsOld, and a statement is
                // still built from them.
                if (worker.CancellationPending)
                {
                    break;
                }

                //Check column type
                if (IsTimeColumn(index))
                {
                    ProcessTimeColumns(columns, column, index);
                }
                //Convert Telegramtext to bit
                else if (IsTccColumn(index))
                {
                    ProcessTccColumns(columns, column, index);
                }
                else if (IsNumericColumn(index))
                {
                    ProcessNumericColumns(columns, column, index);
                }
                //Remove h from Runtime and calculate
                //correct Value (LTT adds a decimal place to all runtime values over 
                // 99.99 h to avoid decimal values)
                else if (IsRuntimeColumn(index))
                {
                    ProcessRuntimeColumns(columns, column, index);
                }
                else if (IsInfoColumn(index))
                {
                    ProcessInfoColumn(columns);
                }
                else if (IsInfoCatColumn(index))
                {
                    ProcessInfoCatColumns(columns, columnsOld, column, index);
                }
                else
                {
                    ProcessStringColumns(columns, column, index);
                }
                // The processed value is saved before the marker replaces it, so later IndexOf
                // lookups skip this position.
                columnsOld[index] = columns[index];
                columns[index] = "XXYYSF";
            }
            // From here on columns holds the processed values at their configured positions.
            columns = columnsOld.ToArray();

            //Build SQL

            sqlQuery = string.Format("INSERT INTO History([Action], Date_Time, DUT_Number, DUT_Typ, Testplace, Hourmeter_total__h, Hourmeter_el__h, Temp__C, ErrorCounter, Cycles, Errortext, Supply__V, Actual_Value, Unit,Lower_Nominal_Value, Upper_Nominal_Value, Comment, Step_Description,Cable_Harness, Vibration_Axis, Mode, TCC1_8, Extra_Text)");

            // Each value is written as a parenthesised quoted literal; text defaults to a single
            // space and numbers to '0' when a column is not configured.
            sqlQuery += "VALUES(";


            // When the Info column is empty or missing the Action field is written blank;
            // otherwise Action already holds the Info text copied in ProcessInfoCatColumns.
            if (!HasColumn(HistoryColumnID.Info) || string.IsNullOrEmpty(columns[ColumnConfig.GetIndex(HistoryColumnID.Info)]))
            {
                sqlQuery += "(' '),";
            }
            else
            {
                sqlQuery += (HasColumn(HistoryColumnID.Category)) ? "('" + columns[ColumnConfig.GetIndex(HistoryColumnID.Category)] + "')," : "(' '),";
            }
            if (HasColumn(HistoryColumnID.Info) && columns[ColumnConfig.GetIndex(HistoryColumnID.Info)].Contains("Disabled:"))
            {
                // A null statement tells AddHistoryDataToAccess to skip the line.
                sqlQuery = null;
            }
            else
            {
                // Date and time are joined with a space into one literal; a missing column takes its
                // part of the fixed default timestamp used without either column.
                sqlQuery += (HasColumn(HistoryColumnID.Date) || HasColumn(HistoryColumnID.Time)) ? "('" + (HasColumn(HistoryColumnID.Date) ? columns[ColumnConfig.GetIndex(HistoryColumnID.Date)] : "01.01.1904") + " " + (HasColumn(HistoryColumnID.Time) ? columns[ColumnConfig.GetIndex(HistoryColumnID.Time)] : "00:00:00.000") + "'), " :
                                                                                                    "(' 01.01.1904 00:00:00.000 '), ";
                // The remaining values follow the table's column order, each taken from its
                // configured position or given its default.
                sqlQuery += (HasColumn(HistoryColumnID.SerialNo)) ? "('" + columns[ColumnConfig.GetIndex(HistoryColumnID.SerialNo)] + "')," : "(' '),";
                sqlQuery += (HasColumn(HistoryColumnID.DutType)) ? "('" + columns[ColumnConfig.GetIndex(HistoryColumnID.DutType)] + "')," : "(' '),";
                sqlQuery += (HasColumn(HistoryColumnID.Station)) ? "('" + columns[ColumnConfig.GetIndex(HistoryColumnID.Station)] + "')," : "('0'),";
                sqlQuery += (HasColumn(HistoryColumnID.SwTime)) ? "('" + columns[ColumnConfig.GetIndex(HistoryColumnID.SwTime)] + "')," : "('0'),";
                sqlQuery += (HasColumn(HistoryColumnID.StTime)) ? "('" + columns[ColumnConfig.GetIndex(HistoryColumnID.StTime)] + "')," : "('0'),";
                sqlQuery += (HasColumn(HistoryColumnID.Temp)) ? "('" + columns[ColumnConfig.GetIndex(HistoryColumnID.Temp)] + "')," : "('0'),";
                sqlQuery += (HasColumn(HistoryColumnID.Confail)) ? "('" + columns[ColumnConfig.GetIndex(HistoryColumnID.Confail)] + "')," : "('0'),";
                sqlQuery += (HasColumn(HistoryColumnID.Cycle)) ? "('" + columns[ColumnConfig.GetIndex(HistoryColumnID.Cycle)] + "')," : "('0'),";
                // Errortext and Extra_Text are exclusive: with Info text present it goes to
                // Errortext, otherwise the blank Info value goes to Extra_Text and Errortext
                // stays blank (the .his layout has no error text apart from Info).
                if (!HasColumn(HistoryColumnID.Info) || string.IsNullOrWhiteSpace(columns[ColumnConfig.GetIndex(HistoryColumnID.Info)]))
                {
                    sqlQuery += "(' '),";
                }
                else
                {
                    sqlQuery += (HasColumn(HistoryColumnID.Info)) ? "('" + columns[ColumnConfig.GetIndex(HistoryColumnID.Info)] + "')," : "(' '),";
                }

                sqlQuery += (HasColumn(HistoryColumnID.Voltage)) ? "('" + columns[ColumnConfig.GetIndex(HistoryColumnID.Voltage)] + "')," : "('0'),";
                sqlQuery += (HasColumn(HistoryColumnID.ActualValue)) ? "('" + columns[ColumnConfig.GetIndex(HistoryColumnID.ActualValue)] + "')," : "('0'),";
                sqlQuery += (HasColumn(HistoryColumnID.Unit)) ? "('" + columns[ColumnConfig.GetIndex(HistoryColumnID.Unit)] + "')," : "(' '),";
                sqlQuery += (HasColumn(HistoryColumnID.Min)) ? "('" + columns[ColumnConfig.GetIndex(HistoryColumnID.Min)] + "')," : "('0'),";
                sqlQuery += (HasColumn(HistoryColumnID.Max)) ? "('" + columns[ColumnConfig.GetIndex(HistoryColumnID.Max)] + "')," : "('0'),";
                sqlQuery += (HasColumn(HistoryColumnID.Comment)) ? "('" + columns[ColumnConfig.GetIndex(HistoryColumnID.Comment)] + "')," : "(' '),";
                sqlQuery += (HasColumn(HistoryColumnID.Step)) ? "('" + columns[ColumnConfig.GetIndex(HistoryColumnID.Step)] + "')," : "(' '),";
                sqlQuery += (HasColumn(HistoryColumnID.CableId)) ? "('" + columns[ColumnConfig.GetIndex(HistoryColumnID.CableId)] + "')," : "(' '),";
                sqlQuery += (HasColumn(HistoryColumnID.VibrationAxis)) ? "('" + columns[ColumnConfig.GetIndex(HistoryColumnID.VibrationAxis)] + "')," : "(' '),";
                sqlQuery += (HasColumn(HistoryColumnID.OpMode)) ? "('" + columns[ColumnConfig.GetIndex(HistoryColumnID.OpMode)] + "')," : "(' '),";
                sqlQuery += (HasColumn(HistoryColumnID.Preload)) ? "('" + columns[ColumnConfig.GetIndex(HistoryColumnID.Preload)] + "')," : "(' '),";
                if (HasColumn(HistoryColumnID.Info) && string.IsNullOrWhiteSpace(columns[ColumnConfig.GetIndex(HistoryColumnID.Info)]))
                {
                    sqlQuery += "('" + columns[ColumnConfig.GetIndex(HistoryColumnID.Info)] + "'))";
                }
                else
                {
                    // A non-blank or absent Info value leaves Extra_Text as a single space and
                    // closes the VALUES list.
                    sqlQuery += "(' '))";
                }
            }
            //Wenn Disabled: steht Daten nicht speichern
            return sqlQuery;
        }

        /// <summary>
        /// Matches only when the Time column is configured, since a missing column has a negative
        /// index.
        /// </summary>
        private static bool IsTimeColumn(int index)
        {
            return index == ColumnConfig.GetIndex(HistoryColumnID.Time);
        }

        /// <summary>
        /// Drops the fraction of seconds at the first comma or, failing that, the first dot, e.g.
        /// "12:34:56,789" becomes "12:34:56".
        /// </summary>
        private static void ProcessTimeColumns(string[] columns, string col, int index)
        {
            if (col.Contains(","))
            {
                columns[index] = col.Split(',')[0];
            }
            else if (col.Contains("."))
            {
                columns[index] = col.Split('.')[0];
            }
            else
            {
                columns[index] = col;
            }
        }

        private static bool IsRuntimeColumn(int index)
        {
            return index == ColumnConfig.GetIndex(HistoryColumnID.SwTime)
                || index == ColumnConfig.GetIndex(HistoryColumnID.StTime);
        }

        /// <summary>
        /// Turns a runtime field into a number of hours, parsed and written in the current culture.
        /// </summary>
        private static void ProcessRuntimeColumns(string[] columns, string col, int index)
        {
            double conv;
            if (col.Contains("h") && col.Contains(':') == false)
            {
                col = col.Replace("h", "");
                // An "h"-suffixed value holds hundredths of an hour, e.g. "12345h" becomes 123.45.
                conv = System.Convert.ToDouble(System.Convert.ToDouble(col) / 100);
            }
            else if (col == "0")
            {
                conv = 0;
            }
            else if (col.Contains(',') == false &&
                     col.Contains('.') == false &&
                     col.Contains(';') == false &&
                     col.Contains(':') == false)
            {
                // Plain digits without separators are read as whole hours, e.g. "42" becomes 42.
                conv = System.Convert.ToDouble(col);
            }
            else
            {
                // A colon form keeps hours and minutes digits as integer and fraction, e.g.
                // "12:30" becomes "12,30" with the current culture's separator; it needs
                // at least one colon or space or parts[1] fails.
                string[] parts = col.Split(':', ' ');
                conv = System.Convert.ToDouble(parts[0] + Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator + parts[1]);
            }

            // The number is written back in the current culture, so on a comma culture 123.45
            // becomes "123,45" in the SQL.
            columns[index] = System.Convert.ToString(conv);
        }

        private static bool IsInfoCatColumn(int index)
        {
            return index == ColumnConfig.GetIndex(HistoryColumnID.Category);
        }

        /// <summary>
        /// Reached only at the Category position, so the Info text reaches Action only when a
        /// Category column is configured.
        /// </summary>
        private static void ProcessInfoCatColumns(string[] columns, List<string> values, string col, int index)
        {
            // The Info text, when present, replaces the Category value written to [Action];
            // otherwise an empty Category becomes a single space. It is read from values, as an
            // Info column ahead of Category already holds the marker in columns; its quotes are
            // stripped here, as an Info column after Category has not been stripped yet.
            if (HasColumn(HistoryColumnID.Info) && !(string.IsNullOrEmpty(values[ColumnConfig.GetIndex(HistoryColumnID.Info)])))
            {
                columns[ColumnConfig.GetIndex(HistoryColumnID.Category)] = values[ColumnConfig.GetIndex(HistoryColumnID.Info)].Replace("\"", "").Replace("'", "");
            }
            else if (string.IsNullOrEmpty(col))
            {
                columns[index] = " ";
            }
        }

        private static bool IsInfoColumn(int index)
        {
            return index == ColumnConfig.GetIndex(HistoryColumnID.Info);
        }

        /// <summary>
        /// The Info column (Errortext) needs its own branch so it is not handled as a string
        /// column; its value is placed later when the SQL is built.
        /// </summary>
        private static void ProcessInfoColumn(string[] columns)
        {
            //Dont save
            //We need to keep this here or Processing of other columns will fail!
        }

        /// <summary>
        /// The Preload column holds the telegram value written to TCC1_8 as a bit pattern.
        /// </summary>
        private static bool IsTccColumn(int index)
        {
            return index == ColumnConfig.GetIndex(HistoryColumnID.Preload);
        }

        /// <summary>
        /// Writes the integer value as eight binary digits; an empty field becomes "0000 0000".
        /// </summary>
        private static void ProcessTccColumns(string[] columns, string col, int index)
        {
            string conv;
            if (string.IsNullOrEmpty(col))
            {
                columns[index] = "0000 0000";
            }
            else
            {
                // Parses with the current culture and writes base 2, e.g. "5" becomes "101".
                conv = System.Convert.ToString(System.Convert.ToInt32(col), 2);
                int lentgh = conv.Length;
                // One to four digits get the "0000 " group with a space, e.g. "5" gives "0000
                // 0101"; five to seven are only zero-padded to eight digits, e.g. "22" gives
                // "00010110"; eight or more digits stay as they are.
                if (lentgh == 1)
                {
                    conv = "0000 000" + conv;
                }
                else if (lentgh == 2)
                {
                    conv = "0000 00" + conv;
                }
                else if (lentgh == 3)
                {
                    conv = "0000 0" + conv;
                }
                else if (lentgh == 4)
                {
                    conv = "0000 " + conv;
                }
                else if (lentgh == 5)
                {
                    conv = "000" + conv;
                }
                else if (lentgh == 6)
                {
                    conv = "00" + conv;
                }
                else if (lentgh == 7)
                {
                    conv = "0" + conv;
                }
                columns[index] = conv;
            }
        }

        /// <summary>
        /// Lists the columns whose text is normalised to a number by ProcessNumericColumns.
        /// </summary>
        private bool IsNumericColumn(int index)
        {
            return index == ColumnConfig.GetIndex(HistoryColumnID.Station)
                || index == ColumnConfig.GetIndex(HistoryColumnID.Temp)
                || index == ColumnConfig.GetIndex(HistoryColumnID.Confail)
                || index == ColumnConfig.GetIndex(HistoryColumnID.Cycle)
                || index == ColumnConfig.GetIndex(HistoryColumnID.Voltage)
                || index == ColumnConfig.GetIndex(HistoryColumnID.ActualValue)
                || index == ColumnConfig.GetIndex(HistoryColumnID.Max)
                || index == ColumnConfig.GetIndex(HistoryColumnID.Min);
        }

        /// <summary>
        /// Tries the forms in order and writes the first that matches: empty, booleans, NaN or
        /// infinity, invariant integer, hex, binary, then a decimal string.
        /// </summary>
        private static void ProcessNumericColumns(string[] columns, string col, int index)
        {
            int used = 0;
            if (string.IsNullOrEmpty(col))
            {
                // Empty text, like "False", "NaN" or an infinity, is stored as 0, and "True" as 1.
                columns[index] = "0";
            }
            else if (col == "False")
            {
                columns[index] = System.Convert.ToString(0);
            }
            else if (col == "True")
            {
                columns[index] = System.Convert.ToString(1);
            }
            else if (col.ToLower() == "nan" || col.ToLower().Contains("infinity"))
            {
                columns[index] = "0";
            }
            else if (int.TryParse(col, NumberStyles.Integer, CultureInfo.InvariantCulture, out used))
            {
                // The invariant integer parse normalises e.g. "+007" to "7"; binary-looking text
                // of up to ten digits such as "1010" is read here as decimal 1010.
                columns[index] = System.Convert.ToString(used);
            }
            else if (col.StartsWith("0x"))
            {
                string temp = System.Convert.ToString(col.Split(new[] { "0x" }, StringSplitOptions.None)[1]);
                // The text after "0x" is read as hexadecimal, e.g. "0x1F" becomes "31".
                columns[index] = System.Convert.ToString(int.Parse(temp, NumberStyles.HexNumber));
            }
            else if (col.Contains("0x") && col.Contains(','))
            {
                string temp = System.Convert.ToString(col.Split(new[] { "0x" }, StringSplitOptions.None)[1]);
                // Commas become spaces, which the hex parse accepts only at either end of the
                // text.
                temp = temp.Replace(',', ' ');
                columns[index] = System.Convert.ToString(int.Parse(temp, NumberStyles.HexNumber));
            }
            else if (Regex.IsMatch(col, "^[01]+$"))
            {
                // Only 0/1 strings too long for the integer parse get here, e.g. "10000000000"
                // (eleven digits) is read as binary 1024.
                columns[index] = System.Convert.ToInt32(col, 2).ToString();
            }
            else if (col.StartsWith("0b"))
            {
                string temp = System.Convert.ToString(col.Split(new[] { "0b" }, StringSplitOptions.None)[1]);
                // An explicit "0b" prefix is read as binary, e.g. "0b101" becomes "5".
                columns[index] = System.Convert.ToInt32(temp, 2).ToString();
            }
            else
            {
                // Any other text gets its dots changed to the current culture's decimal separator,
                // e.g. "3.14" becomes "3,14" on a comma culture.
                char sep = System.Convert.ToChar(Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                col = col.Replace('.', sep);
                columns[index] = col;
            }
        }

        /// <summary>
        /// A column counts as present when ColumnConfig gives it a non-negative index.
        /// </summary>
        private static bool HasColumn(HistoryColumnID id)
        {
            if (ColumnConfig.GetIndex(id) < 0)
            {
                return false;
            }
            return true;
        }

        private static void ProcessStringColumns(string[] columns, string col, int index)
        {
            // Empty text becomes a single space; any other text is stored unchanged.
            if (string.IsNullOrEmpty(col))
            {
                columns[index] = " ";
            }
        }

        /// <summary>
        /// Create a View on History Table
        /// </summary>
        /// <param name="db"> Catlog</param>
        /// <param name="con">connection</param>
        private void CreateErrorListView(Catalog db, Connection con)
        {
            // The view groups History rows by error text, action, limits, unit, device, test place
            // and harness, with counts and min/max of value, runtime, date, voltage and
            // temperature.
            Command cmd = new Command();
            cmd.CommandText =
                "SELECT HISTORY.Errortext, HISTORY.Action, Count(HISTORY.ErrorCounter) AS [#], Min(HISTORY.Actual_Value) AS [Min], Max(HISTORY.Actual_Value) AS [Max], HISTORY.Lower_Nominal_Value AS G_min, HISTORY.Upper_Nominal_Value AS G_max, HISTORY.Unit AS Einh, Min(HISTORY.Hourmeter_total__h) AS t_min, Max(HISTORY.Date_Time) AS date_max, Max(HISTORY.Hourmeter_total__h) AS t_max, Min(HISTORY.Supply__V) AS U_min, Max(HISTORY.Supply__V) AS U_max, Min(HISTORY.Temp__C) AS ϑ_min, Max(HISTORY.Temp__C) AS ϑ_max, '' AS Bew, IIf(Count([Comment]),Count([Comment]) & ': ' & Last([Comment]) &  ';'  & First([Comment]),'') AS Kommentar, HISTORY.DUT_Number, HISTORY.Testplace, HISTORY.Cable_Harness FROM HISTORY GROUP BY HISTORY.Errortext, HISTORY.Action, HISTORY.Lower_Nominal_Value, HISTORY.Upper_Nominal_Value, HISTORY.Unit, HISTORY.DUT_Number, HISTORY.Testplace, HISTORY.Cable_Harness;";
            // The view is stored in the database under this name; the comment column shows "count:
            // last;first" or is empty when no comments exist.
            db.Views.Append("Create Error List", cmd);
        }
    }
}
