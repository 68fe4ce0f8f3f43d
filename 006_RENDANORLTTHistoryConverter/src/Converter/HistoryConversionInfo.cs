using System;
using System.Collections.Generic;

namespace RENDANOR.LTT.HistoryConverter.Converter
{
    /// <summary>
    /// What one conversion run works on: the selected files, their shared header, the row count and
    /// date range found by the prefetch, the range and options chosen in the preview, and the target.
    /// </summary>
    public class HistoryConversionInfo
    {
        public List<string> FileList { get; set; } = new List<string>();
        public string Header { get; set; }
        public string[] ColumnNames { get; set; }
        public int TotalNumberOfRows { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public bool GenErrorOverView { get; set; }
        public bool TimeInSeconds { get; set; }
        public string TargetPath { get; set; }
        public string TargetFileName { get; set; }
    }
}
