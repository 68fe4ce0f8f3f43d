using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using RENDANOR.LTT.MesDat.ObjectModel;

namespace RENDANOR.LTT.MesDat
{
    /// <summary>
    /// The text form of a record in CSV files and exports: one line per record, fields separated
    /// by ';' (quoted when they hold ';' or '"'), the time as "yyyy-MM-dd HH:mm:ss" + fraction
    /// separator + milliseconds, numbers with the decimal separator, a limit that does not apply
    /// left empty, then one "name=value" field per extra attribute.
    /// </summary>
    internal class RecordCsvFormat
    {
        public const char Delimiter = ';';

        /// <summary>
        /// This order is the field order of Format and the index order used by Parse. Extra
        /// attributes follow these 20 fields.
        /// </summary>
        private static readonly string[] Columns =
        {
            "TimeStamp", "ProjectID", "TestOrderID", "DutType", "DutName", "Station", "Cycles", "Runtime",
            "ElectricRuntime", "OpMode", "Voltage", "Temperature", "Humidity", "MeasID", "MeasName", "MeasVal",
            "LimitMin", "LimitMax", "Unit", "Status"
        };

        /// <summary>
        /// Joined with the same quoting as the records.
        /// </summary>
        public static readonly string Header = Join(Columns);

        private readonly string _decimalSeparator;
        private readonly string _fractSecondSeparator;

        public RecordCsvFormat(string decimalSeparator, string fractSecondSeparator)
        {
            _decimalSeparator = decimalSeparator;
            _fractSecondSeparator = fractSecondSeparator;
        }

        public string Format(TestContainerSpec spec, MeasurementRecordSet r)
        {
            // The time is 19 characters, then the separator, then 3 digits of milliseconds. Parse
            // relies on that layout.
            var fields = new List<string>
            {
                r.TimeStamp.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + _fractSecondSeparator + r.TimeStamp.ToString("fff", CultureInfo.InvariantCulture),
                spec.ProjectID, spec.TestOrderID, spec.DutType, spec.DutName,
                Integer(r.Station), Integer(r.Cycles), Integer(r.Runtime), Integer(r.ElectricRuntime), r.OpMode,
                Number(r.Voltage), Number(r.Temperature), Number(r.Humidity),
                Integer(r.MeasID), r.MeasName, Number(r.MeasVal), Number(r.LimitMin), Number(r.LimitMax), r.Unit,
                r.Status ? "Passed" : "Failed"
            };
            if (r.DynMeasurementAttributeValues != null)
            {
                // Written in the dictionary's enumeration order. Parse splits each field at its
                // first '=', so a name containing '=' is read back differently.
                fields.AddRange(r.DynMeasurementAttributeValues.Select(x => x.Key + "=" + x.Value));
            }
            return Join(fields);
        }

        /// <summary>
        /// Reads a line written by Format with any separators: a ',' in a number is taken as the
        /// decimal separator, the last three digits of the time as its milliseconds.
        /// </summary>
        public static MeasurementRecordSet Parse(string line, out TestContainerSpec spec)
        {
            List<string> f = Split(line);
            string time = f[0];
            // Only the first 19 characters are the date and time. Whatever stands between them and
            // the milliseconds is taken as the separator.
            DateTime timeStamp = DateTime.ParseExact(time.Substring(0, 19), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            if (time.Length > 19)
            {
                // The last three characters are the milliseconds whatever the separator. For
                // example, "…:05,250" adds 250 ms.
                timeStamp = timeStamp.AddMilliseconds(int.Parse(time.Substring(time.Length - 3), CultureInfo.InvariantCulture));
            }
            spec = new TestContainerSpec { ProjectID = f[1], TestOrderID = f[2], DutType = f[3], DutName = f[4] };
            var record = new MeasurementRecordSet
            {
                TimeStamp = timeStamp,
                Station = uint.Parse(f[5], CultureInfo.InvariantCulture),
                Cycles = uint.Parse(f[6], CultureInfo.InvariantCulture),
                Runtime = uint.Parse(f[7], CultureInfo.InvariantCulture),
                ElectricRuntime = uint.Parse(f[8], CultureInfo.InvariantCulture),
                OpMode = f[9],
                Voltage = ParseNumber(f[10]),
                Temperature = ParseNumber(f[11]),
                Humidity = ParseNumber(f[12]),
                MeasID = uint.Parse(f[13], CultureInfo.InvariantCulture),
                MeasName = f[14],
                MeasVal = ParseNumber(f[15]),
                LimitMin = ParseNumber(f[16]),
                LimitMax = ParseNumber(f[17]),
                Unit = f[18],
                Status = f[19] == "Passed"
            };
            // A field here without '=' makes Substring throw. A repeated name keeps its last
            // value.
            foreach (string attribute in f.Skip(Columns.Length))
            {
                int eq = attribute.IndexOf('=');
                record.DynMeasurementAttributeValues[attribute.Substring(0, eq)] = attribute.Substring(eq + 1);
            }
            return record;
        }

        private static string Integer(uint value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        private string Number(double value)
        {
            // "R" keeps every digit, so the value reads back exactly. For example, 13.5 with ","
            // as separator is written as "13,5", and NaN as "".
            return double.IsNaN(value) ? "" : value.ToString("R", CultureInfo.InvariantCulture).Replace(".", _decimalSeparator);
        }

        private static double ParseNumber(string text)
        {
            // Accepts '.' or ',' as the decimal mark. An empty field is NaN, mirroring Number.
            return text.Length == 0 ? double.NaN : double.Parse(text.Replace(',', '.'), CultureInfo.InvariantCulture);
        }

        private static string Join(IEnumerable<string> fields)
        {
            // Only fields holding ';' or '"' are quoted, with inner quotes doubled: a"b becomes
            // "a""b". A null field is written as empty.
            return string.Join(Delimiter.ToString(), fields.Select(x => x == null || x.IndexOfAny(new[] { Delimiter, '"' }) < 0 ? x : "\"" + x.Replace("\"", "\"\"") + "\""));
        }

        private static List<string> Split(string line)
        {
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted)
                {
                    // Inside quotes, a doubled quote stands for one quote and a single quote ends
                    // the quoting.
                    if (c != '"')
                        field.Append(c);
                    else if (i + 1 < line.Length && line[i + 1] == '"')
                        field.Append(line[++i]);
                    else
                        quoted = false;
                }
                else if (c == '"')
                    quoted = true;
                else if (c == Delimiter)
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else
                    field.Append(c);
            }
            // The last field is always added, so an empty line yields one empty field and then
            // fails in Parse.
            fields.Add(field.ToString());
            return fields;
        }
    }
}
