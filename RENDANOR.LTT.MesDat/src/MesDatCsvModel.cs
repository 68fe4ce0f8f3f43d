using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using RENDANOR.LTT.MesDat.ObjectModel;

namespace RENDANOR.LTT.MesDat
{
    /// <summary>
    /// Records to CSV files below the base folder, one file per DUT:
    /// base\ProjectID__TestOrderID (Data logs)\DutType\DutName\DutType_DutName.csv (the data log
    /// pattern of the main configuration), a header line first. Each record is appended on its
    /// own, so the file is complete after every write. Reading takes every CSV file with that header
    /// below the folder.
    /// </summary>
    public class MesDatCsvModel : IMesDatModel
    {
        private string _basePath;

        private string _overwriteContainerName;

        private List<TestContainer> _testContainers;

        public string DecimalSeparator { get; set; } = ".";

        public string FractSecondSeparator { get; set; } = ".";

        public IList<TestContainer> TestContainerList => _testContainers ?? (_testContainers = ReadTestContainers());

        public void Initialize(string path, ModelDirection direction)
        {
            if (direction == ModelDirection.Writer)
                Directory.CreateDirectory(path);
            else if (!Directory.Exists(path))
                throw new MesDatException("Directory does not exist.");
            _basePath = path;
            _testContainers = null;
        }

        /// <summary>
        /// Records go to "name.csv" in the DUT's folder instead of "DutType_DutName.csv" until
        /// ResetOverwriteContainerName.
        /// </summary>
        public void SetOverwriteContainerName(string name)
        {
            _overwriteContainerName = name;
        }

        public void ResetOverwriteContainerName()
        {
            _overwriteContainerName = null;
        }

        public void CreateTestContainer(TestContainerSpec spec, bool overwrite)
        {
            string file = GetContainerFile(spec);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            if (overwrite)
                File.Delete(file);
            AppendLine(file, null);
        }

        public void WriteMeasurement(TestContainerSpec spec, MeasurementRecordSet record)
        {
            AppendLine(GetContainerFile(spec), new RecordCsvFormat(DecimalSeparator, FractSecondSeparator).Format(spec, record));
        }

        public void GetFirstAndLastDateOfMeasurements(TestContainerSpec spec)
        {
            var container = TestContainerList.FirstOrDefault(x => x.ContainerSpec.ProjectID == spec.ProjectID && x.ContainerSpec.TestOrderID == spec.TestOrderID);
            if (container == null)
                return;
            foreach (var dut in container.Duts)
            {
                // A file holds the DUT of its first record; records of other DUTs in it are left out.
                dut.SetRecords(dut.Sources.SelectMany(ReadRecords)
                    .Where(x => x.Spec.ProjectID == spec.ProjectID && x.Spec.TestOrderID == spec.TestOrderID && x.Spec.DutType == dut.Type && x.Spec.DutName == dut.Name)
                    .Select(x => x.Record));
            }
        }

        public void ExportData(string projectID, string testOrderID, List<string> selectedDUTs, string destination)
        {
            throw new NotSupportedException("CSV recordings are transferred as files.");
        }

        public void Dispose()
        {
            _testContainers = null;
        }

        private string GetContainerFile(TestContainerSpec spec)
        {
            return Path.Combine(GetDutFolder(_basePath, spec), (_overwriteContainerName ?? spec.DutType + "_" + spec.DutName) + ".csv");
        }

        /// <summary>
        /// The DUT's data log folder, base\ProjectID__TestOrderID (Data logs)\DutType\DutName, where
        /// the data transfer and the deletion of a DUT's data look for its files.
        /// </summary>
        internal static string GetDutFolder(string basePath, TestContainerSpec spec)
        {
            return Path.Combine(basePath, spec.ProjectID + "__" + spec.TestOrderID + " (Data logs)", spec.DutType, spec.DutName);
        }

        /// <summary>
        /// Appends the line (none for null) to the file, starting a new or empty file with the header.
        /// </summary>
        private static void AppendLine(string file, string line)
        {
            bool isNew = !File.Exists(file) || new FileInfo(file).Length == 0;
            using (var writer = new StreamWriter(file, true, Encoding.UTF8))
            {
                if (isNew)
                    writer.WriteLine(RecordCsvFormat.Header);
                if (line != null)
                    writer.WriteLine(line);
            }
        }

        private List<TestContainer> ReadTestContainers()
        {
            var containers = new List<TestContainer>();
            foreach (string file in Directory.GetFiles(_basePath, "*.csv", SearchOption.AllDirectories).OrderBy(x => x))
            {
                var first = ReadRecords(file).FirstOrDefault();
                if (first.Spec == null)
                    continue;
                var container = containers.FirstOrDefault(x => x.ContainerSpec.ProjectID == first.Spec.ProjectID && x.ContainerSpec.TestOrderID == first.Spec.TestOrderID);
                if (container == null)
                {
                    container = new TestContainer { ContainerSpec = new TestContainerSpec { ProjectID = first.Spec.ProjectID, TestOrderID = first.Spec.TestOrderID } };
                    containers.Add(container);
                }
                var dut = container.Duts.FirstOrDefault(x => x.Type == first.Spec.DutType && x.Name == first.Spec.DutName);
                if (dut == null)
                {
                    dut = new DutContainer { Type = first.Spec.DutType, Name = first.Spec.DutName };
                    container.Duts.Add(dut);
                }
                dut.Sources.Add(file);
            }
            return containers;
        }

        /// <summary>
        /// The records of a file, none when its first line is not the header.
        /// </summary>
        private static IEnumerable<(TestContainerSpec Spec, MeasurementRecordSet Record)> ReadRecords(string file)
        {
            using (var reader = new StreamReader(file, Encoding.UTF8))
            {
                if (reader.ReadLine() != RecordCsvFormat.Header)
                    yield break;
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0)
                        continue;
                    var record = RecordCsvFormat.Parse(line, out TestContainerSpec spec);
                    yield return (spec, record);
                }
            }
        }
    }
}
