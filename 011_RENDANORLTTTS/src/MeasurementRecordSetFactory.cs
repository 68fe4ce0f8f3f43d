/*
 * Decides whether one TestResult should be stored as a measurement record, and builds a
 * MeasurementRecordSet when it should. Station state is read from the execution's run-time
 * variables and inserted if missing: cycles, TCC, recording flag, voltage, temperature, humidity
 * and the like. GetRecord first calls IsValidRecord, which checks the limit type, the ignoreConfig
 * switch, the config's measurement filter and the recording schedule. Only after that does it fill
 * the record. Limits are parsed back from their formatted text, and the side that the comparator
 * does not use is blanked to NaN.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.MesDat.ObjectModel;
using NationalInstruments.TestStand.Interop.API;

namespace RENDANOR.LTT.TS
{
    public class MeasurementRecordSetFactory
    {
        /// <summary>
        /// For these comparators the record keeps only the first limit, and LimitMax becomes NaN.
        /// </summary>
        private readonly string[] CompTypesWithOnlyMinLimit = { "EQ", "NE", "GT", "GE" };
        /// <summary>
        /// For these upper-bound comparators LimitMin becomes NaN. On a NumericLimitTest, the first
        /// limit is moved into LimitMax before that happens.
        /// </summary>
        private readonly string[] CompTypesWithOnlyMaxLimit = { "LT", "LE" };

        private SequenceContext _context;
        private bool _ignoreConfig;

        public MeasurementRecordSetFactory(LttDataRecordingConfig config, SequenceContext context, TestResult result, bool ignoreConfig)
        {
            Result = result;
            _recordingConfig = config;
            _context = context;
            _ignoreConfig = ignoreConfig;
        }

        private LttDataRecordingConfig _recordingConfig { get; set; }

        public TestResult Result { get; private set; }

        /// <summary>
        /// TestStand stores the cycle counter as a double, and it is truncated to int here.
        /// </summary>
        public int CurrentCycles => ((int)(double)_context.Execution.RunTimeVariables.GetValNumber("LTT.Station.Cycles", (int)PropertyOptions.PropOption_InsertIfMissing));

        public bool RecordingByTimeIsActive => (bool)_context.Execution.RunTimeVariables.GetValBoolean("LTT.Station.RecordingActive", (int)PropertyOptions.PropOption_InsertIfMissing);

        public uint TCC => (uint)(double)_context.Execution.RunTimeVariables.GetValNumber("LTT.TCCValue", (int)PropertyOptions.PropOption_InsertIfMissing);

        /// <summary>
        /// RecordByCycle fires when the cycle count is a multiple of Parameter: cycle 200 with
        /// Parameter 50 gives 200 % 50 == 0, so true, while cycle 210 gives false. Parameter is the
        /// divisor, so it must be nonzero for that schema. RecordByTcc needs an exact TCC match,
        /// RecordByTime follows the station flag, and any other schema always records.
        /// </summary>
        public bool IsRecordingActive
        {
            get
            {
                switch (_recordingConfig.RecordingSchema)
                {
                    case LttDataRecordingConfig.RecordingSchemaEnum.RecordByCycle:
                        return (CurrentCycles % _recordingConfig.Parameter == 0);
                    case LttDataRecordingConfig.RecordingSchemaEnum.RecordByTcc:
                        return (TCC == _recordingConfig.Parameter);
                    case LttDataRecordingConfig.RecordingSchemaEnum.RecordByTime:
                        return RecordingByTimeIsActive;
                    default:
                        return true;
                }
            }
        }

        /// <summary>
        /// True when the config lists this result's ErrorNumber as a measurement to record.
        /// </summary>
        public bool IsFilteredMeasurement => _recordingConfig.ContainsMeasurement(Result.ErrorNumber);

        /// <summary>
        /// The checks run in order and the first decisive one wins. A non-numeric limit type is
        /// rejected even when ignoreConfig is set. Next, ignoreConfig accepts. Otherwise the error
        /// number must pass the filter, and outside the recording schedule only a failed result is
        /// kept, and only when AlwaysRecordLimitFails is set. The type check reads the stored
        /// Result, while the failure check reads the argument; GetRecord passes Result for both.
        /// </summary>
        public bool IsValidRecord(TestResult result)
        {
            // BOOL and STRING were filtered out in old TS too...
            if (Result.LimitType != LimitDataType.NUMERIC)
            {
                return false;
            }

            // if ignoreConfig is set, the filter check is passed all the time
            if (_ignoreConfig)
            {
                return true;
            }

            if (!IsFilteredMeasurement)
            {
                return false;
            }

            if (!IsRecordingActive)
            {
                // if recording is not active, but limits test was FAILED and RecordConfig.AlwaysRecordLimitFails = TRUE
                // we save it anyway!
                if (result.Failed && _recordingConfig.AlwaysRecordLimitFails)
                {
                    return true;
                }

                return false;
            }

            return true;
        }

        public MeasurementRecordSet GetRecord()
        {
            if (!IsValidRecord(Result))
            {
                return null;
            }

            // CurrentCycles is read once here, so the record carries the cycle count from the
            // moment it is built.
            return GetRecord(_context, Result, CurrentCycles);
        }

        private MeasurementRecordSet GetRecord(SequenceContext context, TestResult result, int cycles)
        {
            MeasurementRecordSet record = new MeasurementRecordSet();

            // TestStand numbers arrive as doubles and are cast down for the unsigned Station,
            // Runtime and ElectricRuntime fields.
            record.Voltage = (double)context.Execution.RunTimeVariables.GetValNumber("LTT.Station.Voltage", (int)PropertyOptions.PropOption_InsertIfMissing);
            record.Temperature = (double)context.Execution.RunTimeVariables.GetValNumber("LTT.Station.Temperature", (int)PropertyOptions.PropOption_InsertIfMissing);
            record.Humidity = (double)context.Execution.RunTimeVariables.GetValNumber("LTT.Station.Humidity", (int)PropertyOptions.PropOption_InsertIfMissing);
            record.OpMode = (string)context.Execution.RunTimeVariables.GetValString("LTT.Station.OpMode", (int)PropertyOptions.PropOption_InsertIfMissing);
            record.Station = (uint)(double)context.Execution.RunTimeVariables.GetValNumber("LTT.Station.Index", (int)PropertyOptions.PropOption_InsertIfMissing);
            record.Runtime = (uint)(double)context.Execution.RunTimeVariables.GetValNumber("LTT.Station.Runtime", (int)PropertyOptions.PropOption_InsertIfMissing);
            record.ElectricRuntime = (uint)(double)context.Execution.RunTimeVariables.GetValNumber("LTT.Station.ElectricRuntime", (int)PropertyOptions.PropOption_InsertIfMissing);
            record.Cycles = (uint)cycles;

            // Parsing the formatted strings stores the values as they were displayed, not as the
            // raw doubles.
            record.MeasVal = FormatedValueToDouble(result.FormattedActualValue);
            record.LimitMin = FormatedValueToDouble(result.FormatedExpectedValue1);
            record.LimitMax = FormatedValueToDouble(result.FormatedExpectedValue2);
            if (CompTypesWithOnlyMinLimit.Contains(result.CompType))
            {
                record.LimitMax = double.NaN;
            }

            // Example: comparator LE on a NumericLimitTest with FormatedExpectedValue1 "10" gives
            // LimitMax 10 and LimitMin NaN. For other step types, LimitMax keeps the second limit.
            if (CompTypesWithOnlyMaxLimit.Contains(result.CompType))
            {
                if (result.IsNumericLimitTest)
                {
                    record.LimitMax = record.LimitMin;
                }

                record.LimitMin = double.NaN;
            }

            // rounding in compliance to ICM
            record.Voltage = System.Math.Truncate(record.Voltage * 1000) / 1000;
            // Truncates toward zero rather than rounding: a temperature of 23.459 becomes 23.45,
            // -1.239 becomes -1.23, and a voltage of 12.3459 becomes 12.345.
            record.Temperature = System.Math.Truncate(record.Temperature * 100) / 100;
            record.Humidity = System.Math.Truncate(record.Humidity * 100) / 100;

            record.TimeStamp = System.DateTime.Now;
            record.MeasID = (uint)result.ErrorNumber;
            record.MeasName = result.Description;
            record.Status = !result.Failed;
            record.Unit = result.Unit;
            record.DynMeasurementAttributeValues = new Dictionary<string, string>();

            // Each top-level run-time variable whose name starts with dynCol_ becomes an extra
            // attribute keyed by the rest of the name, so dynCol_Batch is stored as Batch.
            foreach (PropertyObject po in context.Execution.RunTimeVariables.GetSubProperties("", (int)PropertyOptions.PropOption_NoOptions))
            {
                PropertyValueTypes pvt = po.Type.ValueType;
                string name = po.Name;

                if (name.StartsWith("dynCol_"))
                {
                    string val = null;
                    // Only Boolean, string and number variables give a value; any other type
                    // leaves val null and is skipped. Numbers use the invariant "F" format with
                    // two decimals, so 3.14159 becomes "3.14".
                    switch (pvt)
                    {
                        case PropertyValueTypes.PropValType_Boolean:
                            val = po.GetValBoolean("", (int)PropertyOptions.PropOption_NoOptions).ToString();
                            break;
                        case PropertyValueTypes.PropValType_String:
                            val = (string)po.GetValString("", (int)PropertyOptions.PropOption_NoOptions);
                            break;
                        case PropertyValueTypes.PropValType_Number:
                            double dVal = po.GetValNumber("", (int)PropertyOptions.PropOption_NoOptions);
                            val = string.Format(CultureInfo.InvariantCulture.NumberFormat, "{0:F}", dVal);
                            break;
                    }

                    if (val != null)
                    {
                        record.DynMeasurementAttributeValues.Add(name.Replace("dynCol_", ""), val.ToString());
                    }
                }
            }

            return record;
        }

        /// <summary>
        /// Accepts hex, binary or decimal text. "0x1F" gives 31, and "0xFFFFFFFF" gives -1 because
        /// it is parsed into an int. "0b101" gives 5. In decimal text a comma counts as the decimal
        /// point, so "1,5" gives 1.5. A hex string that fails to parse falls through to the decimal
        /// conversion, which throws a FormatException for it.
        /// </summary>
        private double FormatedValueToDouble(string value)
        {
            if (value.StartsWith("0x"))
            {
                int hexVal = int.MinValue;
                if (int.TryParse(value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out hexVal))
                {
                    return hexVal;
                }
            }

            if (value.StartsWith("0b"))
            {
                return System.Convert.ToInt32(value.Substring(2), 2);
            }

            return System.Convert.ToDouble(value.Replace(',', '.'), CultureInfo.InvariantCulture);
        }
    }
}
