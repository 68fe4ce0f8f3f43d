using System;
using System.Collections.Generic;
using System.IO;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.MesDat;
using RENDANOR.LTT.MesDat.ObjectModel;
using Xunit;

namespace RENDANOR.Tests.MesDat
{
    public class MesDatCsvModelTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "mesdat-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// These fields become the folder path "P1__O1 (Data logs)/Inverter/DUT7" and the file name
        /// "Inverter_DUT7.csv".
        /// </summary>
        private readonly TestContainerSpec _spec = new TestContainerSpec { StationID = "3", ProjectID = "P1", TestOrderID = "O1", DutType = "Inverter", DutName = "DUT7" };

        public void Dispose()
        {
            if (Directory.Exists(_dir))
                Directory.Delete(_dir, true);
        }

        /// <summary>
        /// LimitMax defaults to NaN, which the CSV writes as an empty field and reads back as NaN.
        /// </summary>
        internal static MeasurementRecordSet Record(DateTime time, uint cycles, uint measId, double value, double max = double.NaN, string name = "U out")
        {
            return new MeasurementRecordSet
            {
                TimeStamp = time, Station = 3, Cycles = cycles, Runtime = 600, ElectricRuntime = 540, OpMode = "Run",
                Voltage = 13.5, Temperature = 85.25, Humidity = 40, MeasID = measId, MeasName = name, MeasVal = value,
                LimitMin = 1, LimitMax = max, Unit = "V", Status = true,
                DynMeasurementAttributeValues = new Dictionary<string, string> { { "Batch", "B7" } }
            };
        }

        [Fact]
        public void RecordsWithTheConfiguredSeparators_AndReadsTheRecordsBack()
        {
            // Both separators are commas, yet fields stay separated by semicolons: "12:00:00,250",
            // "13,5".
            var config = new LttDataRecordingConfig { DecimalSeparator = ",", MillisecondsSeparator = "," };
            IMesDatModel model = new MesDatCsvModel();
            model.DecimalSeparator = config.DecimalSeparator;
            model.FractSecondSeparator = config.MillisecondsSeparator;
            model.Initialize(_dir, ModelDirection.Writer);
            model.CreateTestContainer(_spec, false);
            var t0 = new DateTime(2024, 3, 1, 12, 0, 0, 250);
            // A name containing the field separator is written in quotes: "U; out".
            model.WriteMeasurement(_spec, Record(t0, 1, 10, 1.5, name: "U; out"));
            model.WriteMeasurement(_spec, Record(t0.AddSeconds(1), 1, 11, 2.25, 3));
            model.WriteMeasurement(_spec, Record(t0.AddSeconds(2), 2, 10, 1.75));
            model.Dispose();

            string[] lines = File.ReadAllLines(Path.Combine(_dir, "P1__O1 (Data logs)", "Inverter", "DUT7", "Inverter_DUT7.csv"));
            // One header line plus the three records.
            Assert.Equal(4, lines.Length);
            // Status true is written as "Passed"; the dynamic attribute as "Batch=B7".
            Assert.Equal("2024-03-01 12:00:00,250;P1;O1;Inverter;DUT7;3;1;600;540;Run;13,5;85,25;40;10;\"U; out\";1,5;1;;V;Passed;Batch=B7", lines[1]);

            // The error statistics dialog reads a folder this way.
            IMesDatModel reader = new MesDatCsvModel();
            reader.Initialize(_dir, ModelDirection.Writer);
            TestContainer order = Assert.Single(reader.TestContainerList);
            DutContainer dut = Assert.Single(order.Duts);
            Assert.Equal(("Inverter", "DUT7"), (dut.Type, dut.Name));
            reader.GetFirstAndLastDateOfMeasurements(order.ContainerSpec);
            Assert.Equal(t0, dut.MinDate);
            Assert.Equal(t0.AddSeconds(2), dut.MaxDate);
            // Grouped per cycle in order: cycle 1 holds MeasIDs 10 and 11, cycle 2 holds 10; each
            // group is keyed by MeasID.
            Assert.Equal(new[] { 2, 1 }, new[] { dut.CurrentQuery[0].Count, dut.CurrentQuery[1].Count });
            MeasurementRecordSet first = dut.CurrentQuery[0][10];
            Assert.Equal("U; out", first.MeasName);
            Assert.Equal(1.5, first.MeasVal);
            Assert.True(double.IsNaN(first.LimitMax));
            Assert.Equal(3, dut.CurrentQuery[0][11].LimitMax);
            Assert.Equal("B7", dut.CurrentQuery[1][10].DynMeasurementAttributeValues["Batch"]);
        }

        [Fact]
        public void OverwriteContainerName_WritesToTheNamedFileUntilReset_AndOverwriteStartsTheFileAnew()
        {
            var model = new MesDatCsvModel();
            model.Initialize(_dir, ModelDirection.Writer);
            model.CreateTestContainer(_spec, false);
            var time = new DateTime(2024, 3, 1, 12, 0, 0);

            model.SetOverwriteContainerName("Reference run");
            model.WriteMeasurement(_spec, Record(time, 1, 10, 1.5));
            model.ResetOverwriteContainerName();
            model.WriteMeasurement(_spec, Record(time, 1, 10, 1.5));
            model.WriteMeasurement(_spec, Record(time, 1, 11, 1.5));

            string folder = Path.Combine(_dir, "P1__O1 (Data logs)", "Inverter", "DUT7");
            // The named file has a header plus the one record written before the reset; the
            // default file has a header plus two.
            Assert.Equal(2, File.ReadAllLines(Path.Combine(folder, "Reference run.csv")).Length);
            Assert.Equal(3, File.ReadAllLines(Path.Combine(folder, "Inverter_DUT7.csv")).Length);

            // Overwrite starts the default file again with only its header.
            model.CreateTestContainer(_spec, true);
            Assert.Single(File.ReadAllLines(Path.Combine(folder, "Inverter_DUT7.csv")));
        }
    }
}
