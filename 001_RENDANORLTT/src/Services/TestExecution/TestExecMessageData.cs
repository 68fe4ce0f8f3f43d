/*
 * Event payload for one timestamped message: its id and name, the station index, the execution id
 * and name, and numeric and string data.
 */
using System;

namespace RENDANOR.LTT.Services.TestExecution
{
    public class TestExecMessageData:EventArgs
    {
        public DateTime Time { get; set; }
        public long MsgId { get; set; }
        public string MsgName { get; set; }
        public int TestStationIndex { get; set; }
        public int ExecId { get; set; }
        public string ExecName { get; set; }
        public double NumericData { get; set; }

        public string StringData { get; set; }


    }
}
