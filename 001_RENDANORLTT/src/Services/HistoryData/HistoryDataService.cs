/*
 * Keeps a per-station history of measurement and event records, both as rows in an in-memory table
 * and as delimited lines appended to a history file on disk. The constructor builds a map from
 * column id to a resolver lambda, loads the column configuration and derives the table attributes.
 * Assigning TestStations subscribes to collection changes, which create a HistoryDataSet for each
 * added station and open its file through Enable. AddData resolves every configured column into an
 * object array, checks the file size, adds the row to the table and writes the line, optionally
 * forwarding selected columns to a remote result processor. Files rotate by size and can be
 * archived by renaming them with an arch_ prefix; two static locks separate table changes from
 * file access.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.IO;
using RENDANOR.Common;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.ViewModels.TestStation;
using Extensions = RENDANOR.Common.Extensions;
using RENDANOR.LTT.TS;
using RENDANOR.LTT.ViewModels.Main;
using RENDANOR.LTT.Config.VariableResolver;
using RENDANOR.LTT.Resources;
using System.Dynamic;
using System.Diagnostics;
using RENDANOR.LTT.UI;
using RENDANOR.LTT.Services.TestExecution;

namespace RENDANOR.LTT.Services.HistoryData
{
    /// <summary>
    /// Holds one HistoryDataSet per station index. Most public members do nothing, or return null
    /// or 0, for an index without a data set, while AddData and AddCommentData throw a
    /// CustomException for it.
    /// </summary>
    public class HistoryDataService : IHistoryDataService, IDisposable
    {
        #region Construction and Initialization
        /// <summary>
        /// The order matters here. The resolver lambdas read Configuration only when they are
        /// invoked, so they can be built first, but Configuration must be loaded before Delimiter,
        /// fileSizeLimit and the column attributes are taken from it. No file is opened yet,
        /// because historyData stays empty until TestStations is assigned and raises Add events.
        /// </summary>
        public HistoryDataService()
        {
            BuildHistoryColumnDataResolver();
            Configuration = LoadTheHistoryConfiguration();
            Delimiter = Configuration.Separator;
            fileSizeLimit = Configuration.FileSizeLimit;

            AssignHistoryColumnAttributes();
            CheckForMdfRecording();
        }

        /// <summary>
        /// Registers one lambda per column id from GetAvailableColumnIds, keyed by the id string.
        /// Each lambda takes the station index, the configured column name and the data container,
        /// and returns the cell value. Enum.Parse throws for an id that is not in HistoryColumnID,
        /// and Dictionary.Add throws if an id appears twice. Ids without a case here, such as
        /// Comment, get no entry, and GetHistoryDataRecord fills those cells itself.
        /// </summary>
        void BuildHistoryColumnDataResolver()
        {
            IEnumerable<string> available_ids = LttHistoryColumnConfig.GetAvailableColumnIds();
            foreach (string id in available_ids)
            {
                switch ((HistoryColumnID)Enum.Parse(typeof(HistoryColumnID), id))
                {
                    // Date and Time share one resolver: the test result's DateAndTime when a
                    // result is attached, otherwise the container's TimeStamp. The column Format
                    // in BuildLine decides whether the date or the time part is printed.
                    case (HistoryColumnID.Time):
                    case (HistoryColumnID.Date):
                        ColumnDataResolver.Add(id, (int index, string colName, HistoryDataContainer data) => { return data.TestResult != null ? data.TestResult.DateAndTime : data.TimeStamp; });
                        break;
                    case (HistoryColumnID.Info):
                        ColumnDataResolver.Add(id, (int index, string colName, HistoryDataContainer data) =>
                        {
                            switch (data.Category)
                            {
                                // Measurement categories prefer the result description, then the
                                // message, then a placeholder naming the category. For example,
                                // MEASUREMENT with no result and an empty message gives "unknown
                                // MEASUREMENT message".
                                case HistoryInfoCategory.MeasureError:
                                case HistoryInfoCategory.MEASUREMENT:
                                    if (data.TestResult != null)
                                        return data.TestResult.Description;
                                    else
                                    {
                                        if (!string.IsNullOrEmpty(data.Message))
                                        {
                                            return data.Message;
                                        }
                                        else
                                        {
                                            return string.Format("unknown {0} message", data.Category);
                                        }
                                    }
                                // For errors the test step wins: its error code and message joined
                                // by a space, so code 5 with message "timeout" gives "5 timeout".
                                // After that come the message, then the result description, then a
                                // fixed fallback text.
                                case HistoryInfoCategory.ERROR:
                                    if (data.TestStep != null)
                                        return data.TestStep.ErrorCode.ToString() + " " + data.TestStep.ErrorMsg;
                                    else if (!string.IsNullOrEmpty(data.Message)) return data.Message;
                                    else if (data.TestResult != null) return data.TestResult.Description;
                                    return "unknown error message";
                                // Any other category returns the raw message, which may be null;
                                // BuildLine writes a null as an empty field.
                                default:
                                    return data.Message;
                            }
                        });
                        break;
                    case (HistoryColumnID.Category):
                        ColumnDataResolver.Add(id, (int index, string colName, HistoryDataContainer data) =>
                        {
                            // In SpecialMode, MeasureError rows show the result's error number
                            // instead of the category name, or an empty string when there is no
                            // result.
                            if (GlobalConfig.MainConfig.Flags.SpecialMode && data.Category == HistoryInfoCategory.MeasureError)
                            {
                                if (data.TestResult == null) return "";
                                return data.TestResult.ErrorNumber.ToString();
                            }
                            else
                                return Configuration.GetCategoryName(data.Category);
                        });
                        break;
                    case (HistoryColumnID.MeasId):
                        ColumnDataResolver.Add(id, (int index, string colName, HistoryDataContainer data) =>
                        {
                            if (data.TestResult == null) return "";
                            return data.TestResult.ErrorNumber.ToString();
                        });
                        break;
                    case (HistoryColumnID.ActualValue):
                        ColumnDataResolver.Add(id, (int index, string colName, HistoryDataContainer data) =>
                        {
                            return data.TestResult != null ? data.TestResult.FormattedActualValue : "";
                        });
                        break;
                    case (HistoryColumnID.Unit):
                        ColumnDataResolver.Add(id, (int index, string colName, HistoryDataContainer data) =>
                        {
                            return data.TestResult != null ? data.TestResult.Unit : "";
                        });
                        break;
                    case (HistoryColumnID.Min):
                        ColumnDataResolver.Add(id, (int index, string colName, HistoryDataContainer data) =>
                        {
                            // String tests show expected value 1 directly, and pass/fail tests
                            // show nothing. Other tests show expected value 1 only when CompType
                            // is in compTypesWithMinLimit. For example, "GELE" gives
                            // FormatedExpectedValue1, while "LT" gives an empty string.
                            return data.TestResult != null ?
                                (!data.TestResult.IsStringTest ?
                                (!data.TestResult.IsPassFailTest ?
                                (compTypesWithMinLimit.Contains(data.TestResult.CompType) ? data.TestResult.FormatedExpectedValue1 : "")
                                : "") : data.TestResult.FormatedExpectedValue1) : "";
                        });
                        break;
                    case (HistoryColumnID.Max):
                        ColumnDataResolver.Add(id, (int index, string colName, HistoryDataContainer data) =>
                        {
                            // String tests and pass/fail tests show nothing. A numeric limit test
                            // with a one-sided upper comparison (LT, LE) shows expected value 1.
                            // Otherwise types in compTypesWithMaxLimit show expected value 2. For
                            // example, "LT" on a numeric limit test gives FormatedExpectedValue1,
                            // "GTLT" gives FormatedExpectedValue2 and "GT" gives an empty string.
                            return data.TestResult != null ?
                                (!data.TestResult.IsStringTest ?
                                (!data.TestResult.IsPassFailTest ?
                                (data.TestResult.IsNumericLimitTest && singSideMaxComp.Contains(data.TestResult.CompType) ? data.TestResult.FormatedExpectedValue1 :
                                (compTypesWithMaxLimit.Contains(data.TestResult.CompType) ? data.TestResult.FormatedExpectedValue2 : "")) : "") : "") : "";
                        });
                        break;
                    case (HistoryColumnID.Station):
                        // Station-based columns read live values from the TestStationViewModel at
                        // the moment the record is built, not from the data container.
                        // GetTestStation returns null for an unknown index, so the station must be
                        // present in TestStations.
                        ColumnDataResolver.Add(id, (int index, string colName, HistoryDataContainer data) => { return GetTestStation(index).TestStationDisplayIndex; });
                        break;
                    case (HistoryColumnID.SerialNo):
                        ColumnDataResolver.Add(id, (int index, string colName, HistoryDataContainer data) => { return GetTestStation(index).DUT.Name; });
                        break;
                    case (HistoryColumnID.DutType):
                        ColumnDataResolver.Add(id, (int index, string colName, HistoryDataContainer data) => { return GetTestStation(index).DutType.Name; });
                        break;
                    case (HistoryColumnID.SwTime):
                        ColumnDataResolver.Add(id, (int index, string colName, HistoryDataContainer data) =>
                        {
                            // In SpecialMode the value is fractional hours in the current culture,
                            // so 1 h 30 min gives "1.50 h". Otherwise it is hours:minutes:seconds
                            // with the hours not wrapped at a day, so 26 h 5 min 7 s gives
                            // "26:05:07 h".
                            var ts = GetTestStation(index).TotalRuntime;
                            if (GlobalConfig.MainConfig.Flags.SpecialMode)
                                return string.Format("{0:N2} h", ts.TotalHours);
                            return string.Format("{0:D}:{1:D2}:{2:D2} h", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
                        });
                        break;
                    case (HistoryColumnID.StTime):
                        ColumnDataResolver.Add(id, (int index, string colName, HistoryDataContainer data) =>
                        {
                            // Same two formats as SwTime, applied to ElectricRuntime.
                            var ts = GetTestStation(index).ElectricRuntime;
                            if (GlobalConfig.MainConfig.Flags.SpecialMode)
                                return string.Format("{0:N2} h", ts.TotalHours);
                            return string.Format("{0:D}:{1:D2}:{2:D2} h", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
                        });
                        break;
                    case (HistoryColumnID.SeqTime):
                        ColumnDataResolver.Add(id, (int index, string colName, HistoryDataContainer data) =>
                        {
                            // Step time always uses the hours:minutes:seconds form, whatever
                            // SpecialMode is.
                            var ts = GetTestStation(index).StepTime;
                            return string.Format("{0:D}:{1:D2}:{2:D2} h", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
                        });
                        break;
                    case (HistoryColumnID.Cycle):
                        ColumnDataResolver.Add(id, (int index, string colName, HistoryDataContainer data) => { return GetTestStation(index).Cycles; });
                        break;
                    case (HistoryColumnID.Voltage):
                        ColumnDataResolver.Add(id, (int index, string colName, HistoryDataContainer data) => { return GetTestStation(index).Voltage; });
                        break;
                    case (HistoryColumnID.Temp):
                        ColumnDataResolver.Add(id, (int index, string colName, HistoryDataContainer data) => { return GetTestStation(index).Temperature; });
                        break;
                    case (HistoryColumnID.Humidity):
                        ColumnDataResolver.Add(id, (int index, string colName, HistoryDataContainer data) => { return GetTestStation(index).Humidity; });
                        break;
                    case (HistoryColumnID.Status):
                        ColumnDataResolver.Add(id, (int index, string colName, HistoryDataContainer data) => { return GetTestStation(index).StationStatus; });
                        break;
                    case (HistoryColumnID.OpMode):
                        ColumnDataResolver.Add(id, (int index, string colName, HistoryDataContainer data) => { return LttTestConfig.GetOpModeName(GetTestStation(index).OperationMode); });
                        break;
                    case (HistoryColumnID.Confail):
                        ColumnDataResolver.Add(id, (int index, string colName, HistoryDataContainer data) =>
                        {
                            // Without a test result the count is 0. Error number 21 is counted
                            // with GetTemporaryErrorCount and every other number with
                            // GetTotalErrorCount, both on the record's station.
                            return data.TestResult != null ?
                            (data.TestResult.ErrorNumber != 21 ?
                            GetTestStation(index).GetTotalErrorCount(data.TestResult.ErrorNumber)
                            : GetTestStation(index).GetTemporaryErrorCount(data.TestResult.ErrorNumber)) : 0;
                        });
                        break;
                    case (HistoryColumnID.Preload):
                        ColumnDataResolver.Add(id, (int index, string colName, HistoryDataContainer data) => { return GetTestStation(index).MaskedTCC; });
                        break;
                    case (HistoryColumnID.Step):
                        ColumnDataResolver.Add(id, (int index, string colName, HistoryDataContainer data) =>
                        {
                            // The column name, not the id, selects the runtime value, so this one
                            // resolver serves every configured column whose id is Step. A missing
                            // value prints "0".
                            TestStationRuntimeValue rt_val = GetTestStation(index).GetRuntimeValue(colName);
                            if (rt_val == null) return "0";
                            else return rt_val.Value;
                        });
                        break;
                    case (HistoryColumnID.CableId):
                        ColumnDataResolver.Add(id, (int index, string colName, HistoryDataContainer data) => { return GetTestStation(index).CableId; });
                        break;
                    case (HistoryColumnID.TempChamber):
                        ColumnDataResolver.Add(id, (int index, string colName, HistoryDataContainer data) => { return GetTestStation(index).TempChamberId; });
                        break;
                    case (HistoryColumnID.VibrationAxis):
                        ColumnDataResolver.Add(id, (int index, string colName, HistoryDataContainer data) => { return GetTestStation(index).VibrationAxis; });
                        break;
                }
            }
        }
        #endregion

        #region IHistoryDataService implementation
        /// <summary>
        /// Only re-evaluates the data recording config to open or close the result processor
        /// client. Column layout, delimiter and size limit keep the values read in the constructor.
        /// </summary>
        public void ConfigHasChanged()
        {
            CheckForMdfRecording();
        }

        public string Delimiter { get; private set; }
        public LttHistoryColumnConfig Configuration { get; private set; }
        public TestStationCollection TestStations
        {
            get
            {
                return testStations;
            }
            // Moves the CollectionChanged subscription from the previous collection to the new
            // one, and value must not be null. Stations already in the assigned collection raise
            // no Add event, so they get no HistoryDataSet from this assignment.
            set
            {
                if (testStations != null)
                {
                    testStations.CollectionChanged -= this.TestStationsChanged;
                }
                testStations = value;
                testStations.CollectionChanged += this.TestStationsChanged;
            }
        }
        /// <summary>
        /// Returns the station's in-memory table, or null when the index has no data set.
        /// </summary>
        public IDynTable this[int index] { get { if (historyData.ContainsKey(index)) return historyData[index].Data; else return null; } }

        /// <summary>
        /// Получить данные из файла
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public IDynTable GetDataFromFile(string path)
        {
            // Parses a history file into a new table that uses the current column attributes. Each
            // line after the header is split on Delimiter and kept only if its field count equals
            // the configured column count, so lines written under a different layout are dropped.
            // A DateTime field that fails to parse becomes DateTime.MinValue. Other fields go
            // through Convert.ChangeType with the invariant culture, which throws on a malformed
            // value and ends the whole read.
            IDynTable table = new DynTable(historyColumnAttributes);
            Stopwatch sw = new Stopwatch();
            sw.Start();
            try
            {
                using (StreamReader sr = new StreamReader(path))
                {
                    if (!sr.EndOfStream) sr.ReadLine(); // skip header line
                    while (!sr.EndOfStream)
                    {
                        string[] parts = sr.ReadLine().Split(new string[] { Delimiter }, StringSplitOptions.None);
                        object[] rec = new object[parts.Count()];
                        int m = 0;
                        if (parts.Length == historyColumnAttributes.ColumNames.Count())
                        {
                            foreach (Type t in historyColumnAttributes.DataTypes)
                            {
                                if (t == typeof(DateTime))
                                {
                                    try
                                    {
                                        rec[m] = Utils.ParseDateOrTime(parts[m]);
                                    }
                                    catch
                                    {
                                        rec[m] = DateTime.MinValue;
                                    }
                                }
                                else
                                    rec[m] = Convert.ChangeType(parts[m], t, System.Globalization.CultureInfo.InvariantCulture);
                                m++;
                            }
                            table.AddRecord(rec);
                        }
                    }
                }
            }
            catch (IOException ioe)
            {
                // A sharing violation is recognised by this English substring of the exception
                // message and rethrown as a user-facing CustomException. Other IO errors propagate
                // unchanged.
                if (ioe.Message.Contains("used by another process"))
                    throw new CustomException(Resources.Resources.ERR_FILE_ALREADY_IN_USE, true);
                throw;
            }
            catch (Exception)
            {
                throw;
            }
            sw.Stop();

            // The read time is logged only when the read succeeds, since any exception leaves the
            // method before this point.
            Bootstrap.AppLog.Debug("{0} read in {1} ms", Path.GetFileName(path), sw.ElapsedMilliseconds);
            return table;
        }

        /// <summary>
        /// Получить полный путь для указанного тестового участка
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public string GetFullPath(int index)
        {
            // Uses the dictionary indexer, so an index without a data set throws
            // KeyNotFoundException instead of returning null.
            return historyData[index].FullPath;
        }

        /// <summary>
        /// Получить базовый путь для указанного тестового участка
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public string GetBasePath(int index)
        {
            return historyData[index].BasePath;
        }

        /// <summary>
        /// Разблокировать/заблокировать работу информации для указанного тестового участка
        /// </summary>
        /// <param name="index"></param>
        /// <param name="flag"></param>
        public void Enable(int index, bool flag)
        {
            // Disabling just closes the station's writer. Enabling resolves the station's file
            // name part. If no writer is open, every station writing under that name part is
            // closed first, and then the file is opened. If a writer is open but the name part has
            // changed (for example after a new DUT name), the old writer and any holder of the new
            // name are closed and the new file is opened. An open writer with an unchanged name
            // part is left as it is.
            if (historyData.ContainsKey(index))
            {
                if (!flag)
                {
                    CloseFile(index);
                }
                else
                {
                    string filenamePart = GetHistoryFileNamePart(index);
                    if (historyData[index].Stream == null)
                    {
                        CloseFile(filenamePart);
                        OpenOrCreateFile(index);
                    }
                    else if (!historyData[index].FileNamePart.Equals(filenamePart))
                    {
                        CloseFile(index);
                        CloseFile(filenamePart);
                        OpenOrCreateFile(index);
                    }
                }
            }
        }

        /// <summary>
        /// Добавить информацию
        /// </summary>
        /// <param name="index"></param>
        /// <param name="data"></param>
        /// 
        private static readonly object writeHistoryLock = new object();
        /// <summary>
        /// With writeHistoryLock above, this lock splits the work: writeHistoryLock guards writers
        /// and file operations, addHistoryLock guards the in-memory tables. Both are static, so
        /// they serialise these operations across every instance.
        /// </summary>
        private static readonly object addHistoryLock = new object();
        /// <summary>
        /// The record is built before any lock is taken, so the station values are sampled at that
        /// moment. The size check runs before the write, so a full file is rotated and the new line
        /// goes into the fresh file. The table row and the file line are added under separate
        /// locks, so another thread can interleave between them. A failure is wrapped together with
        /// the station index and the container's text.
        /// </summary>
        public void AddData(int index, HistoryDataContainer data)
        {
            if (historyData.ContainsKey(index))
            {
                try
                {
                    object[] rec = GetHistoryDataRecord(index, data);
                    lock (writeHistoryLock)
                    {
                        if (historyData[index].Stream != null)
                            CheckHistoryFile(index);
                    }
                    lock (addHistoryLock)
                    {
                        historyData[index].Data.AddRecord(rec);
                    }
                    WriteHistoryData(index, rec);
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format("Error adding history data to station {0}: {1}.", index, data), ex);
                }
            }
            else
                throw new CustomException(string.Format("Error adding history data. Invalid station index {0}.", index));
        }

        /// <summary>
        /// Add comment onto the history record line
        /// </summary>
        /// <param name="index"></param>
        /// <param name="comment"></param>
        /// <param name="row"></param>
        public void AddCommentData(int index, string comment, int row)
        {
            // The new comment is appended to any existing one with "; " in between, so "checked"
            // followed by "retested" gives "checked; retested". The row index counts rows of the
            // in-memory table, which must line up with the file's data lines, because the rebuilt
            // line replaces the file line at that position. A row of -1 means nothing is selected
            // and is rejected.
            if (!historyData.ContainsKey(index))
                throw new CustomException(string.Format("AddCommentData: Invalid station index {0}.", index));
            if (row == -1) throw new CustomException("AddCommentData: No row selected");
            ExpandoObject rec = this[index].Records[row];
            string old_comment = Extensions.GetExpandoValue(rec, "Comment").ToString();
            if (!string.IsNullOrEmpty(old_comment))
            {
                comment = old_comment + "; " + comment;
            }
            Extensions.SetExpandoValue(rec, "Comment", comment);

            int ix = 0;
            // The whole line is rebuilt from the record's expando values in column order, with the
            // Comment column taking the merged text.
            object[] new_data = new object[Configuration.ColumnDefinitions.Count()];
            foreach (HistoryColumnDefinition hc in Configuration.ColumnDefinitions)
            {
                if (hc.ID == HistoryColumnID.Comment)
                    new_data[ix] = comment;
                else
                    new_data[ix] = Extensions.GetExpandoValue(rec, hc.ColumnName);

                ix++;
            }
            WriteHistoryCommentData(index, new_data, row);
        }

        /// <summary>
        /// Архивировать информацию для указанного тестового участка
        /// </summary>
        /// <param name="index"></param>
        public void ArchiveData(int index)
        {
            // Renames all of the station's files with the arch_ prefix and then opens a new file.
            ArchiveHistoryFiles(index);
        }

        /// <summary>
        /// Очистить информацию для указанного тестового участка
        /// </summary>
        /// <param name="index"></param>
        public void ClearData(int index)
        {
            // Empties the table. Only when a writer is open does it also delete the current file
            // and reopen through OpenOrCreateFile. That method takes the newest remaining file for
            // the name part if it is under the size limit, and creates a new one otherwise. Older
            // rotated files are not deleted here.
            if (historyData.ContainsKey(index))
            {
                lock (addHistoryLock)
                {
                    historyData[index].Data.Clear();
                }
                lock (writeHistoryLock)
                {
                    if (historyData[index].Stream != null)
                    {
                        CloseFile(index);
                        File.Delete(historyData[index].FullPath);
                        OpenOrCreateFile(index);
                    }
                }
            }
        }

        /// <summary>
        /// Clear history file and all its archived copies
        /// </summary>
        /// <param name="index"></param>
        public void ClearAllData(int index)
        {
            // Deletes every file with the .his extension in the station's base folder, whatever
            // its name part, including arch_ copies. When the loop reaches the current file, it
            // deletes it and reopens through OpenOrCreateFile. GetFiles returns a fixed array, so
            // a file created during the loop is not visited. If the current file is not in that
            // array, no writer is reopened and Stream stays null.
            if (historyData.ContainsKey(index))
            {
                lock (addHistoryLock)
                {
                    historyData[index].Data.Clear();
                }
                lock (writeHistoryLock)
                {
                    if (historyData[index].Stream != null)
                    {
                        CloseFile(index);
                        foreach (string fn in Directory.GetFiles(historyData[index].BasePath, "*" + FILE_EXT))
                        {
                            if (fn.Equals(historyData[index].FullPath))
                            {
                                File.Delete(historyData[index].FullPath);
                                OpenOrCreateFile(index);
                            }
                            else
                                File.Delete(fn);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writers from OpenOrCreateFile have AutoFlush set. The writer reopened in
        /// WriteHistoryCommentData does not, and this call pushes its buffered lines to disk.
        /// </summary>
        public void Flush(int stationIdx)
        {
            if (historyData.ContainsKey(stationIdx))
            {
                lock (writeHistoryLock)
                {
                    if (historyData[stationIdx].Stream != null)
                    {
                        historyData[stationIdx].Stream.Flush();
                    }
                }
            }
        }

        /// <summary>
        /// Получить количество ошибок заданного типа
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public int GetErrorCount(int index, int errorCode)
        {
            // Counts table rows whose Meas ID equals errorCode, as decided by IsRowWithErrorCode.
            // Only rows of the current file are counted, because the table holds only that file's
            // contents.
            if (historyData.ContainsKey(index))
            {
                return historyData[index].Data.Records.Where(x => { return IsRowWithErrorCode(x, errorCode); }).Count();
            }
            return 0;
        }
        #endregion

        #region Destruction
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Writers are closed and the result processor client is closed only on the disposing path.
        /// The finalizer path calls Utils.DebugFinalize and marks the instance disposed. isDisposed
        /// makes repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                Utils.DebugFinalize(this, disposing);

                if (disposing)
                {
                    // освободить управляемые ресурсы здесь
                    CloseAllFiles();
                    if (rpClient != null) rpClient.Close();
                }

                isDisposed = true;
            }
        }

        private bool isDisposed = false;

        // Этот код добавлен для правильной реализации шаблона высвобождаемого класса.
        ~HistoryDataService()
        {
            Dispose(false);
        }
        #endregion

        #region History files
        /// <summary>
        /// Extension of every history file; ClearAllData selects files for deletion by it.
        /// </summary>
        private const string FILE_EXT = ".his";

        /// <summary>
        /// Open a file for the specified station index. Create a new file is necessary
        /// </summary>
        /// <param name="index"></param>
        private void OpenOrCreateFile(int index)
        {
            // The folder and name part are resolved from the station's current project, test
            // order, DUT type and DUT name. Among the files whose names start with the name part,
            // the last entry returned by GetFiles becomes the current file. With the date and time
            // suffix, that is normally the most recently created file.
            string basePath = GetHistoryFileBasePath(index);
            string filenamePart = GetHistoryFileNamePart(index);
            string dtPart = GetDateTimeFileNamePart();

            if (!Directory.Exists(basePath))
                Directory.CreateDirectory(basePath);

            var existing_history_files = Directory.GetFiles(basePath, filenamePart + "*", SearchOption.TopDirectoryOnly);
            historyData[index].BasePath = basePath;
            historyData[index].FileNamePart = filenamePart;
            // An existing file is reused only when it is within the size limit and its header
            // matches the configured columns. Its rows are then loaded and the writer appends to
            // it. A header mismatch archives all of the station's files without opening a new one,
            // then falls through to create a new file. An oversized file is left in place and a
            // new file is created beside it.
            if (existing_history_files.Length > 0)
            {
                historyData[index].FullPath = existing_history_files[existing_history_files.Length - 1];
                FileInfo fi = new FileInfo(historyData[index].FullPath);
                if (fi.Length <= fileSizeLimit)
                {
                    if (CheckHeader(historyData[index].FullPath))
                    {
                        // Data is replaced with a new table object, so a caller still holding the
                        // previous IDynTable from the indexer keeps the old rows.
                        historyData[index].Data = GetDataFromFile(historyData[index].FullPath);
                        historyData[index].Stream = new StreamWriter(historyData[index].FullPath, true);
                        historyData[index].Stream.AutoFlush = true;
                        return;
                    }
                    else
                    {
                        ArchiveHistoryFiles(index, false);
                    }
                }
            }

            // The new file name is the name part followed by the separator, yyyyMMdd, the
            // separator, HHmmss and .his. The writer appends, so a file that already has this name
            // is extended rather than replaced.
            historyData[index].FullPath = Path.Combine(basePath, filenamePart + dtPart + FILE_EXT);
            historyData[index].Stream = new StreamWriter(historyData[index].FullPath, true);
            historyData[index].Stream.AutoFlush = true;
            WriteHeader(index);

            // The new-file path clears the existing table object through Utils.InvokeHelper,
            // unlike the reuse path, which assigns a new table.
            Utils.InvokeHelper(() => { historyData[index].Data.Clear(); });
        }

        /// <summary>
        /// Close file opened for the specified index
        /// </summary>
        /// <param name="index"></param>
        private void CloseFile(int index)
        {
            // A null Stream is how the rest of the class marks a station as not writing.
            // WriteHistoryData, AddData's size check and Flush all skip a station whose Stream is
            // null.
            if (historyData[index].Stream != null)
            {
                historyData[index].Stream.Flush();
                historyData[index].Stream.Close();
                historyData[index].Stream = null;
            }
        }

        /// <summary>
        /// Close file found using file base name
        /// </summary>
        /// <param name="fileName"></param>
        private void CloseFile(string fileName)
        {
            // Every station using this file name part is closed, including one with index 0.
            foreach (int opened_file_idx in historyData.Where(x => x.Value.FileNamePart != null).Where(x => x.Value.FileNamePart.Equals(fileName)).Select(x => x.Key).ToList())
                CloseFile(opened_file_idx);
        }

        /// <summary>
        /// Write file header
        /// </summary>
        /// <param name="index"></param>
        private void WriteHeader(int index)
        {
            // The header is the configured column names joined by Delimiter, which is exactly the
            // line CheckHeader compares. It is written only when OpenOrCreateFile starts a new
            // file, so LogDisabledDutErrors runs once per new file.
            historyData[index].Stream.WriteLine(string.Join(Delimiter, Configuration.ColumnDefinitions.Select(x => x.ColumnName)));
            historyData[index].Stream.Flush();
            GetTestStation(index).LogDisabledDutErrors();
        }

        /// <summary>
        /// Write one history line to the file
        /// </summary>
        /// <param name="index"></param>
        /// <param name="data"></param>
        private void WriteHistoryData(int index, object[] record)
        {
            // The line is written only while a writer is open, so a station without a writer still
            // gets the row in its table but not in the file. WriteToMDF runs inside the same lock,
            // so records are forwarded in the order they are written to files.
            if (historyData.ContainsKey(index))
            {
                lock (writeHistoryLock)
                {
                    if (historyData[index].Stream != null)
                    {
                        string rec = BuildLine(record);
                        historyData[index].Stream.WriteLine(rec);
                        WriteToMDF(index, record);
                    }
                }
            }
        }
        private void WriteToMDF(int index, object[] record)
        {
            // Forwarding is skipped unless the test execution controller reports ready and a
            // client exists.
            if (!ResultProcessorServerReady || rpClient == null)
                return;
            try
            {
                ResultProcessor rp = rpClient.Manager.GetResultProcessor(index.ToString());
                if (rp != null)
                {
                    // The columns named in ColumnsForMdf are picked out of the already resolved
                    // record by their configured position. A column absent from the configuration
                    // is sent as null. Time is sent as text in the form dd.MM.yyyy HH:mm:ss.fff.
                    object[] rec = new object[LttHistoryColumnConfig.ColumnsForMdf.Length];
                    int ix = 0;
                    foreach (var item in LttHistoryColumnConfig.ColumnsForMdf)
                    {
                        int rec_ix = Configuration.GetIndex(item);
                        object data = rec_ix >= 0 ? record[rec_ix] : null;
                        if (item == HistoryColumnID.Time && data != null)
                        {
                            data = ((DateTime)data).ToString("dd.MM.yyyy HH:mm:ss.fff");
                        }
                        rec[ix++] = data;
                    }
                    rp.WriteHistoryInfo(rec);
                    rpClientAccessErrorCounter = 0;
                }
            }
            catch (Exception ex)
            {
                Bootstrap.AppLog.Error("error accessing remote result processor:");
                Bootstrap.AppLog.Error(ex);
                rpClientAccessErrorCounter++;
                // The sixth failure in a row drops the client, which stops forwarding until
                // CheckForMdfRecording creates a new one. Only a successful write resets the
                // counter.
                if (rpClientAccessErrorCounter > 5)
                {
                    rpClient = null;
                }
            }
        }

        /// <summary>
        /// Write one history line for comment to the file
        /// </summary>
        /// <param name="index"></param>
        /// <param name="data"></param>
        private void WriteHistoryCommentData(int index, object[] record, int row)
        {
            // To change one line, the whole file is rewritten. The method closes the writer, reads
            // all lines, replaces the one for this row, truncates the file and writes every line
            // back through a new appending writer. The row must lie within the file, otherwise the
            // list indexer throws. CheckHistoryFile then rotates if the longer line pushed the
            // file over the limit.
            if (historyData.ContainsKey(index))
            {
                lock (writeHistoryLock)
                {
                    if (historyData[index].Stream != null)
                    {
                        string rec = BuildLine(record);
                        CloseFile(index);
                        List<string> lines = File.ReadAllLines(historyData[index].FullPath).ToList();
                        lines[row + 1] = rec; // +1 т.к. первая строка - заголовки столбцов
                        File.WriteAllText(historyData[index].FullPath, "");
                        historyData[index].Stream = new StreamWriter(historyData[index].FullPath, true);
                        foreach (string line in lines)
                        {
                            historyData[index].Stream.WriteLine(line);
                        }
                        historyData[index].Stream.Flush();
                        CheckHistoryFile(index);
                    }
                }
            }
        }

        /// <summary>
        /// Joins the fields with Delimiter, with none after the last field. Inside strings, the
        /// delimiter is replaced by "@" so the field count stays stable for GetDataFromFile and
        /// CheckHeader. Other values use the column's Format under the invariant culture, so
        /// 3.14159 with Format "F2" becomes "3.14". A null becomes an empty field.
        /// </summary>
        private string BuildLine(object[] record)
        {
            string res = "";
            int i = 0;
            foreach (var item in record)
            {
                if (item != null)
                {
                    if (item is string)
                    {
                        string s = item.ToString();
                        if (s.Contains(Delimiter))
                        {
                            s = s.Replace(Delimiter, "@");
                        }
                        res += s + (i < record.Length - 1 ? Delimiter : "");
                    }
                    else
                    {
                        string value_string = "{0}";
                        if (i < historyColumnAttributes.Formats.Length && historyColumnAttributes.Formats[i] != null)
                        {
                            value_string = "{0:" + historyColumnAttributes.Formats[i] + "}";
                        }
                        res += string.Format(System.Globalization.CultureInfo.InvariantCulture, value_string, item) + (i < record.Length - 1 ? Delimiter : "");
                    }
                }
                else
                {
                    res += (i < record.Length - 1 ? Delimiter : "");
                }
                i++;
            }
            // Environment.NewLine is replaced first and then any remaining "\n", so both "a\r\nb"
            // and "a\nb" become "a@b" on Windows, and each record stays on one line.
            if (res.Contains(System.Environment.NewLine))
            {
                res = res.Replace(System.Environment.NewLine, "@");
            }
            if (res.Contains('\n'))
            {
                res = res.Replace("\n", "@");
            }
            return res;
        }

        /// <summary>
        /// Both callers reach this only with a non-null Stream: AddData checks it, and
        /// WriteHistoryCommentData has just created it. The size is read from disk, which is why
        /// both writer paths flush before this check.
        /// </summary>
        private void CheckHistoryFile(int index)
        {
            HistoryDataSet hd = historyData[index];
            FileInfo fi = new FileInfo(hd.FullPath);
            // Rotation is checked before a record is added and after a comment is written, so a
            // file can grow past the limit by one line before the next check starts a new one.
            // OpenOrCreateFile then sees the oversized last file and creates a fresh timestamped
            // file.
            if (fi.Length >= fileSizeLimit)
            {
                hd.Stream.Flush();
                hd.Stream.Close();
                hd.Stream = null;
                OpenOrCreateFile(index);
            }
        }

        /// <summary>
        /// Under writeHistoryLock, closes the writer and renames each file in the folder that
        /// starts with the freshly resolved name part to arch_ plus its name, overwriting an arch_
        /// copy of the same name. The lock is reentrant for one thread, so a call from
        /// OpenOrCreateFile while writeHistoryLock is already held does not block. With createNew
        /// false, no file is opened here.
        /// </summary>
        private void ArchiveHistoryFiles(int index, bool createNew = true)
        {
            if (historyData.ContainsKey(index))
            {
                lock (writeHistoryLock)
                {
                    var hd = historyData[index];
                    string basePath = GetHistoryFileBasePath(index);
                    string filenamePart = GetHistoryFileNamePart(index);
                    string dtPart = GetDateTimeFileNamePart();

                    if (hd.Stream != null)
                    {
                        hd.Stream.Flush();
                        hd.Stream.Close();
                        hd.Stream = null;
                    }
                    foreach (string fn in Directory.GetFiles(basePath, filenamePart + "*", SearchOption.TopDirectoryOnly))
                    {
                        string short_name = Path.GetFileName(fn);
                        RenameFile(fn, Path.Combine(basePath, "arch_" + short_name));
                    }
                    if (createNew) OpenOrCreateFile(index);
                }
            }
        }

        /// <summary>
        /// Copy with overwrite and then delete, so an existing target is replaced. A missing source
        /// is ignored.
        /// </summary>
        private void RenameFile(string oldPath, string newPath)
        {
            if (File.Exists(oldPath))
            {
                File.Copy(oldPath, newPath, true);
                File.Delete(oldPath);
            }
        }

        /// <summary>
        /// The folder comes from the configured base path pattern, resolved with the station's
        /// project id, test order id, DUT type and DUT name. It therefore follows whatever values
        /// the station holds at the time of the call.
        /// </summary>
        private string GetHistoryFileBasePath(int index)
        {
            TestStationViewModel ts = GetTestStation(index);
            IVariableResolverData data = new VariableResolverData()
            {
                ProjectID = ts.ProjectId,
                TestOrderID = ts.TestOrderId,
                DutType = ts.DutType.Name,
                DutName = ts.DUT.Name
            };
            return varResolver.Resolve(GlobalConfig.MainConfig.Paths.HistoryFilesBasePath, data);
        }
        /// <summary>
        /// Enable compares this value with the stored FileNamePart to detect that the station now
        /// needs a different file.
        /// </summary>
        private string GetHistoryFileNamePart(int index)
        {
            TestStationViewModel ts = GetTestStation(index);
            IVariableResolverData data = new VariableResolverData()
            {
                ProjectID = ts.ProjectId,
                TestOrderID = ts.TestOrderId,
                DutType = ts.DutType.Name,
                DutName = ts.DUT.Name
            };
            return varResolver.Resolve(GlobalConfig.MainConfig.Paths.HistoryFilePattern, data);
        }
        /// <summary>
        /// Uses local time with PathItemSeparator before the date and before the time, so separator
        /// "_" yields "_" + yyyyMMdd + "_" + HHmmss. Resolution is one second.
        /// </summary>
        private string GetDateTimeFileNamePart()
        {
            DateTime dt = DateTime.Now;
            return GlobalConfig.MainConfig.Paths.PathItemSeparator + dt.ToString("yyyyMMdd") + GlobalConfig.MainConfig.Paths.PathItemSeparator + dt.ToString("HHmmss");
        }

        /// <summary>
        /// Close o flush all history files
        /// </summary>
        private void CloseAllFiles()
        {
            // Iterates the current station collection rather than historyData. It skips writers
            // whose file no longer exists on disk, leaving those Stream values set.
            foreach (TestStationViewModel ts in testStations)
            {
                if (historyData.ContainsKey(ts.TestStationIndex))
                {
                    HistoryDataSet hd = historyData[ts.TestStationIndex];
                    if (hd.Stream != null && File.Exists(hd.FullPath))
                    {
                        hd.Stream.Flush();
                        hd.Stream.Close();
                        hd.Stream = null;
                    }
                }
            }
        }

        /// <summary>
        /// Checks if a file being opnened already has a header in it, that can be different from current data set configuration
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool CheckHeader(string path)
        {
            // An empty file passes the check. Otherwise the first line, split on Delimiter, must
            // hold exactly the configured column names in the same order.
            using (StreamReader sr = new StreamReader(path))
            {
                if (!sr.EndOfStream)
                {
                    string[] header = sr.ReadLine().Split(new string[] { Delimiter }, StringSplitOptions.None);

                    if (header.Length != historyColumnAttributes.ColumNames.Length)
                    {
                        return false;
                    }
                    for (int i = 0; i < header.Length; i++)
                    {
                        if (!header[i].Equals(historyColumnAttributes.ColumNames[i]))
                            return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Open connection to the remote result processor - if data are sent to the MDS
        /// </summary>
        private void CheckForMdfRecording()
        {
            // Creates the client only when the recording config includes Mdf4 output and no client
            // exists yet. Otherwise any existing client is closed and dropped. It runs at
            // construction and from ConfigHasChanged.
            var rec_config = GlobalConfig.LoadDataRecordingConfig();
            if (rec_config.HasOutputTypeSet(LttDataRecordingConfig.RecordingOutputTypeEnum.Mdf4))
            {
                if (rpClient == null)
                    rpClient = new ResultProcessorClient();
            }
            else
            {
                if (rpClient != null)
                {
                    rpClient.Close();
                    rpClient = null;
                }
            }
        }

        #endregion

        private bool ResultProcessorServerReady
        {
            get
            {
                // When Resolve yields null, the null-conditional gives null and GetValueOrDefault
                // turns it into false.
                bool? res = ServiceLocator.Resolve<ITestExecController>()?.IsReady;
                return res.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Keyed by the HistoryColumnID name as a string, matching item.ID.ToString() in
        /// GetHistoryDataRecord.
        /// </summary>
        private Dictionary<string, Func<int, string, HistoryDataContainer, object>> ColumnDataResolver = new Dictionary<string, Func<int, string, HistoryDataContainer, object>>();

        /// <summary>
        /// Keyed by station index. Key lookups, adds and removals go through the concurrent
        /// dictionary, while the members of each HistoryDataSet are changed under the two locks.
        /// </summary>
        private ConcurrentDictionary<int, HistoryDataSet> historyData = new ConcurrentDictionary<int, HistoryDataSet>();
        /// <summary>
        /// Column names, alignments, formats and types in configuration order. They are shared by
        /// every station's DynTable and read by BuildLine, CheckHeader and GetDataFromFile.
        /// </summary>
        private RENDANOR.Common.DynTableDataAttributes historyColumnAttributes = new DynTableDataAttributes();
        /// <summary>
        /// Default of 1024 * 1024 bytes; the constructor replaces it with
        /// Configuration.FileSizeLimit.
        /// </summary>
        private int fileSizeLimit = 1024 * 1024;
        private VariableResolver varResolver = new VariableResolver();
        private ResultProcessorClient rpClient;
        /// <summary>
        /// CompType codes for which the Min resolver shows FormatedExpectedValue1.
        /// </summary>
        private string[] compTypesWithMinLimit = new string[] { "EQ", "NE", "GT", "GE", "GTLT", "GELE", "GELT", "GTLE", "LTGT", "LEGE", "LEGT", "LTGE" };
        /// <summary>
        /// CompType codes for which the Max resolver shows FormatedExpectedValue2, unless the
        /// one-sided case below applies.
        /// </summary>
        private string[] compTypesWithMaxLimit = new string[] { "LT", "LE", "GTLT", "GELE", "GELT", "GTLE", "LTGT", "LEGE", "LEGT", "LTGE" };
        /// <summary>
        /// Upper-only comparisons whose single bound the Max resolver takes from
        /// FormatedExpectedValue1 on numeric limit tests.
        /// </summary>
        private string[] singSideMaxComp = new string[] { "LT", "LE" };

        private TestStationCollection testStations;
        /// <summary>
        /// Counts consecutive WriteToMDF failures; a successful write resets it.
        /// </summary>
        private int rpClientAccessErrorCounter = 0;

        #region PrivateImplementation

        /// <summary>
        /// Per-station state: the in-memory table, the folder, the current file path, the resolved
        /// name part that Enable compares to spot a change, and the open writer, which is null
        /// while not writing.
        /// </summary>
        private class HistoryDataSet
        {
            public int StationIndex { get; set; }
            public IDynTable Data { get; set; }
            public string BasePath { get; set; }
            public string FullPath { get; set; }
            public string FileNamePart { get; set; }
            public StreamWriter Stream { get; set; }
        }
        /// <summary>
        /// Any load failure is wrapped in a CustomException that names the configured history
        /// config file path.
        /// </summary>
        private LttHistoryColumnConfig LoadTheHistoryConfiguration()
        {
            try
            {
                return GlobalConfig.LoadHistoryConfig();
            }
            catch (Exception ex)
            {
                throw new CustomException(string.Format(Resources.Resources.ERR_HIST_CONFIG, GlobalConfig.MainConfig.Paths.HistoryConfigFile), ex, true);
            }
        }
        /// <summary>
        /// All four arrays come from the same ColumnDefinitions sequence, so index i refers to the
        /// same column in each of them and in every record.
        /// </summary>
        private void AssignHistoryColumnAttributes()
        {
            historyColumnAttributes.ColumNames = Configuration.ColumnDefinitions.Select(x => x.ColumnName).ToArray();
            historyColumnAttributes.Alignments = Configuration.ColumnDefinitions.Select(x => x.Alignment).ToArray();
            historyColumnAttributes.Formats = Configuration.ColumnDefinitions.Select(x => x.Format).ToArray();
            historyColumnAttributes.DataTypes = Configuration.ColumnDefinitions.Select(x => x.Type).ToArray();
        }
        /// <summary>
        /// Produces one value per configured column, in order. Comment starts empty and is filled
        /// later by AddCommentData. Ids with a resolver are evaluated now, and any other id yields
        /// the text "undefined". For example, columns Time, Info and Comment give the timestamp,
        /// the description and "".
        /// </summary>
        private object[] GetHistoryDataRecord(int index, HistoryDataContainer data)
        {
            object[] ret = new object[Configuration.ColumnDefinitions.Count()];
            int i = 0;
            foreach (var item in Configuration.ColumnDefinitions)
            {
                if (item.ID == HistoryColumnID.Comment)
                {
                    ret[i++] = "";
                }
                else if (ColumnDataResolver.ContainsKey(item.ID.ToString()))
                {
                    ret[i++] = ColumnDataResolver[item.ID.ToString()].Invoke(index, item.ColumnName, data);
                }
                else
                {
                    ret[i++] = "undefined";
                }
            }
            return ret;
        }
        private TestStationViewModel GetTestStation(int index)
        {
            // Returns null when no station has the index and throws if two stations share it.
            return testStations.SingleOrDefault(x => x.TestStationIndex == index);
        }
        /// <summary>
        /// Add creates an empty data set for each new station. AddOrUpdate keeps an existing set
        /// for a repeated index, so its table and writer survive, and enabled stations open their
        /// file at once. Remove closes the writer and drops the set. Reset closes every writer and
        /// clears all sets without reopening any. Move and Replace actions are not handled.
        /// </summary>
        private void TestStationsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (object item in e.NewItems)
                {
                    TestStationViewModel ts = item as TestStationViewModel;
                    if (ts != null)
                    {
                        HistoryDataSet hd = new HistoryDataSet() { StationIndex = ts.TestStationIndex, Data = new DynTable(historyColumnAttributes), Stream = null };
                        historyData.AddOrUpdate(ts.TestStationIndex, hd, (key, existingVal) =>
                        {
                            return existingVal;
                        });

                        if (ts.Enabled)
                            Enable(ts.TestStationIndex, true);
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (object item in e.OldItems)
                {
                    TestStationViewModel ts = item as TestStationViewModel;
                    if (ts != null)
                    {
                        Enable(ts.TestStationIndex, false);
                        HistoryDataSet val = null;
                        historyData.TryRemove(ts.TestStationIndex, out val);
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                foreach (int key in historyData.Keys.ToList())
                    CloseFile(key);
                historyData.Clear();
            }
        }
        private static bool IsRowWithErrorCode(ExpandoObject record, int errorCode)
        {
            // Rows whose Info starts with "***" never match. The fixed keys "Info" and "Meas ID"
            // must be among the configured column names.
            if (Extensions.GetExpandoValue(record, "Info").ToString().StartsWith("***")) return false;

            string st_meas_num = Extensions.GetExpandoValue(record, "Meas ID").ToString();
            // An empty Meas ID or a comma-separated list matches nothing, so "12" matches
            // errorCode 12 but "12,13" matches no code.
            if (string.IsNullOrEmpty(st_meas_num) || st_meas_num.Contains(','))
                return false;

            int meas_num = 0;
            // A value that is not an int leaves meas_num at 0, so "abc" matches errorCode 0.
            int.TryParse(st_meas_num, out meas_num);

            return meas_num == errorCode;
        }
        #endregion
    }
}
