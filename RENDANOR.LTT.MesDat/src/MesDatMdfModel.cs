using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RENDANOR.LTT.MesDat.ObjectModel;
using RENDANOR.Vector.MDF;
using Vector.Mdf4LibDotNet;

namespace RENDANOR.LTT.MesDat
{
    /// <summary>
    /// Records to an MDF 4 file through RENDANOR.Vector.MDF: one file per recording session,
    /// DutType_DutName_yyyyMMdd_HHmmss_Data.mf4 in the DUT's data log folder (as for CSV), renamed to
    /// ..._finished.mf4 when the model is disposed. The file has one channel group per
    /// measurement of the spec (named "ID_Name", a value channel per record field) and the string
    /// groups defined before. MergeDailyMdfFiles joins the finished files of a day into
    /// ..._yyyyMMdd_final.mf4. Writing needs the MDF library's write licence.
    /// </summary>
    public class MesDatMdfModel : IMesDatModel
    {
        public const string DUT_HISTORY_CHANNEL_NAME = "DUT_History";

        public const string MONITOR_HISTORY_CHANNEL_NAME = "Monitor_History";

        private const string OPEN_FILENAME_POSTFIX = "_Data";

        private static readonly string[] MeasurementChannels =
        {
            "MeasVal", "LimitMin", "LimitMax", "Status", "Cycles", "Runtime", "ElectricRuntime", "Voltage", "Temperature", "Humidity"
        };

        private readonly MDFLib _mdfLib = new MDFLib();

        private readonly List<MdfChannelGrpDefinition> _stringGroups = new List<MdfChannelGrpDefinition>();

        private readonly Dictionary<uint, string> _measurementGroups = new Dictionary<uint, string>();

        private string _basePath;

        private string _filePath;

        private DateTime _startTime;

        public string DecimalSeparator { get; set; } = ".";

        public string FractSecondSeparator { get; set; } = ".";

        public IList<TestContainer> TestContainerList => throw new NotSupportedException("MDF recordings are not read back as test containers.");

        public void Initialize(string path, ModelDirection direction)
        {
            if (direction == ModelDirection.Writer)
                Directory.CreateDirectory(path);
            else if (!Directory.Exists(path))
                throw new MesDatException("Directory does not exist.");
            _basePath = path;
            try
            {
                _mdfLib.OpenLib();
            }
            catch (Exception e)
            {
                throw new MesDatException("Could not open the MDF library: " + e.Message, e);
            }
        }

        /// <summary>
        /// Adds a group of string channels to the file that CreateTestContainer creates; its rows
        /// come from WriteStringData.
        /// </summary>
        public void DefineStringChannelGroup(string groupName, string[] channelNames)
        {
            _stringGroups.Add(new MdfChannelGrpDefinition(groupName, MdfSimpleDataType.STRING, channelNames));
        }

        /// <summary>
        /// Creates the session's file; a new file each time, so overwrite has nothing to empty.
        /// </summary>
        public void CreateTestContainer(TestContainerSpec spec, bool overwrite)
        {
            string directory = GetContainerDirectory(spec);
            Directory.CreateDirectory(directory);
            DateTime startTime = DateTime.Now;
            string filePath = Path.Combine(directory, $"{spec.DutType}_{spec.DutName}_{startTime:yyyyMMdd_HHmmss}{OPEN_FILENAME_POSTFIX}.mf4");

            var groups = new List<MdfChannelGrpDefinition>(_stringGroups);
            var measurementGroups = new Dictionary<uint, string>();
            foreach (var measurement in spec.Measurements ?? new List<Measurement>())
            {
                if (measurementGroups.ContainsKey(measurement.ID))
                    continue;
                measurementGroups[measurement.ID] = measurement.ID + "_" + measurement.Name;
                groups.Add(new MdfChannelGrpDefinition(measurementGroups[measurement.ID], MdfSimpleDataType.DOUBLE, MeasurementChannels));
            }
            var header = new MdfHeaderData
            {
                Comment = spec.ToString(),
                Author = spec.StationID,
                Project = spec.ProjectID,
                Department = spec.TestOrderID,
                Subject = spec.DutType + "_" + spec.DutName
            };

            try
            {
                _mdfLib.MdfWriter.CreateFile(filePath, header, groups, startTime);
            }
            catch (Exception e)
            {
                // Releases what the writer opened before failing, so the model can try again.
                _mdfLib.MdfWriter.CloseFile();
                throw new MesDatException($"Could not create MDF file '{filePath}': {e.Message}", e);
            }
            _filePath = filePath;
            _startTime = startTime;
            _measurementGroups.Clear();
            foreach (var group in measurementGroups)
                _measurementGroups.Add(group.Key, group.Value);
        }

        /// <summary>
        /// Writes the record as a row of its measurement's group, at its time since the file's
        /// start; a measurement without a group in the file is not recorded.
        /// </summary>
        public void WriteMeasurement(TestContainerSpec spec, MeasurementRecordSet record)
        {
            if (!_measurementGroups.TryGetValue(record.MeasID, out string groupName))
                return;
            object[] values =
            {
                record.MeasVal, record.LimitMin, record.LimitMax, record.Status ? 1.0 : 0.0, (double)record.Cycles,
                (double)record.Runtime, (double)record.ElectricRuntime, record.Voltage, record.Temperature, record.Humidity
            };
            Write(groupName, (record.TimeStamp - _startTime).TotalSeconds, values);
        }

        /// <summary>
        /// Writes the values as a row of a group defined with DefineStringChannelGroup, at the
        /// current time.
        /// </summary>
        public void WriteStringData(string groupName, object[] values)
        {
            Write(groupName, (DateTime.Now - _startTime).TotalSeconds, values);
        }

        /// <summary>
        /// Merges the finished files of the spec's DUT, one merged file per day. Today's files are
        /// left for later unless includeToday; with deleteFiles the files of a merged day are
        /// deleted.
        /// </summary>
        public void MergeDailyMdfFiles(TestContainerSpec spec, bool deleteFiles, bool includeToday)
        {
            string directory = GetContainerDirectory(spec);
            if (!Directory.Exists(directory))
                return;
            var files = new List<MdfFileInfo>();
            // The pattern alone would also take the files of a DUT whose name starts with this one's
            // followed by "_" (DUT "A" and DUT "A_2"), so the name is checked as a whole.
            var ownFile = new System.Text.RegularExpressions.Regex("^" + System.Text.RegularExpressions.Regex.Escape($"{spec.DutType}_{spec.DutName}_")
                                                                   + @"\d{8}_\d{6}" + System.Text.RegularExpressions.Regex.Escape(MDFLib.FINISHED_FILENAME_POSTFIX) + @"\.mf4$");
            foreach (string file in Directory.GetFiles(directory, $"{spec.DutType}_{spec.DutName}_*{MDFLib.FINISHED_FILENAME_POSTFIX}.mf4").Where(x => ownFile.IsMatch(Path.GetFileName(x))))
            {
                _mdfLib.MdfReader.GetFileInfo(file, out ITimeStamp startTime, out MdfHeaderData header);
                files.Add(new MdfFileInfo { FilePath = file, MdfCreationDate = MDFLib.ToDateTime(startTime), SizeInBytes = new FileInfo(file).Length });
            }

            foreach (var day in files.GroupBy(x => x.MdfCreationDate.Date).OrderBy(x => x.Key))
            {
                if (!includeToday && day.Key == DateTime.Today)
                    continue;
                var dayFiles = day.OrderBy(x => x.MdfCreationDate).ToList();
                var groups = new List<MdfChannelGrpDefinition>();
                foreach (var file in dayFiles)
                    groups.AddRange(_mdfLib.MdfReader.GetChannelGroups(file.FilePath).Where(x => groups.All(g => g.Name != x.Name)));
                _mdfLib.MdfReader.GetFileInfo(dayFiles[0].FilePath, out ITimeStamp firstStart, out MdfHeaderData header);
                string mergedPath = Path.Combine(directory, $"{spec.DutType}_{spec.DutName}_{day.Key:yyyyMMdd}{MDFLib.MERGED_FILENAME_POSTFIX}.mf4");

                try
                {
                    _mdfLib.MdfWriter.CreateFile(mergedPath, header, groups, dayFiles[0].MdfCreationDate);
                    foreach (var group in groups)
                    {
                        foreach (var file in dayFiles)
                            _mdfLib.MdfWriter.WriteData(group.Name, _mdfLib.MdfReader.ReadData(file.FilePath, group, dayFiles[0].MdfCreationDate));
                    }
                }
                catch (Exception e)
                {
                    throw new MesDatException($"Could not merge MDF files into '{mergedPath}': {e.Message}", e);
                }
                finally
                {
                    _mdfLib.MdfWriter.CloseFile();
                }

                if (deleteFiles)
                {
                    foreach (var file in dayFiles)
                        File.Delete(file.FilePath);
                }
            }
        }

        public void GetFirstAndLastDateOfMeasurements(TestContainerSpec spec)
        {
            throw new NotSupportedException("MDF recordings are not read back as test containers.");
        }

        public void ExportData(string projectID, string testOrderID, List<string> selectedDUTs, string destination)
        {
            throw new NotSupportedException("MDF recordings are transferred as files.");
        }

        /// <summary>
        /// Closes the session's file and marks it finished.
        /// </summary>
        public void Dispose()
        {
            _mdfLib.Dispose();
            if (_filePath != null)
            {
                File.Move(_filePath, _filePath.Substring(0, _filePath.Length - (OPEN_FILENAME_POSTFIX + ".mf4").Length) + MDFLib.FINISHED_FILENAME_POSTFIX + ".mf4");
                _filePath = null;
            }
        }

        private string GetContainerDirectory(TestContainerSpec spec)
        {
            return MesDatCsvModel.GetDutFolder(_basePath, spec);
        }

        private void Write(string groupName, double timestamp, object[] values)
        {
            try
            {
                _mdfLib.MdfWriter.WriteData(groupName, new[] { new MdfDataRecord { Timestamp = timestamp, Values = values } });
            }
            catch (Exception e)
            {
                throw new MesDatException($"Could not write to MDF group '{groupName}': {e.Message}", e);
            }
        }
    }
}
