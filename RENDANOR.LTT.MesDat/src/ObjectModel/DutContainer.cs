using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDANOR.LTT.MesDat.ObjectModel
{
    /// <summary>
    /// A DUT found in a store, with the time span of its records once they have been queried.
    /// </summary>
    public class DutContainer
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public DateTime MinDate { get; set; } = DateTime.MinValue;
        public DateTime MaxDate { get; set; } = DateTime.MaxValue;

        /// <summary>
        /// The records of the last query, one entry per cycle in recording order, keyed by
        /// measurement ID (a measurement recorded twice in a cycle keeps its last record).
        /// </summary>
        public IList<Dictionary<uint, MeasurementRecordSet>> CurrentQuery { get; set; } = new List<Dictionary<uint, MeasurementRecordSet>>();

        /// <summary>
        /// Where the records are: the files of a CSV store, the table of a database store.
        /// </summary>
        internal List<string> Sources { get; } = new List<string>();

        /// <summary>
        /// Takes the records as CurrentQuery, in time order, and their first and last time as
        /// MinDate and MaxDate; without records the dates stay as they are.
        /// </summary>
        internal void SetRecords(IEnumerable<MeasurementRecordSet> records)
        {
            var sorted = records.OrderBy(x => x.TimeStamp).ToList();
            CurrentQuery = new List<Dictionary<uint, MeasurementRecordSet>>();
            for (int i = 0; i < sorted.Count; i++)
            {
                if (i == 0 || sorted[i].Cycles != sorted[i - 1].Cycles)
                    CurrentQuery.Add(new Dictionary<uint, MeasurementRecordSet>());
                CurrentQuery[CurrentQuery.Count - 1][sorted[i].MeasID] = sorted[i];
            }
            if (sorted.Count > 0)
            {
                MinDate = sorted[0].TimeStamp;
                MaxDate = sorted[sorted.Count - 1].TimeStamp;
            }
        }
    }
}
