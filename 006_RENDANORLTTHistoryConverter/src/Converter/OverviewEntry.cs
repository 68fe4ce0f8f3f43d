/*
 * Collects the measurements recorded for one test setup (station, project, order, cable, axis and
 * device). Adding an id that is already listed increments that entry's Count and keeps its first
 * info text. A new id is appended with Count 1. SortedMeasurements orders the list by id again on
 * every read.
 */
using System.Collections.Generic;
using System.Linq;

namespace RENDANOR.LTT.HistoryConverter.Converter
{
    public class OverviewEntry
    {
        public OverviewEntry()
        {
            Measurements = new List<Measurement>();
        }
        public int TestStation { get; set; }
        public string ProjectID { get; set; }
        public string TestorderID { get; set; }
        public string CableID { get; set; }
        public string VibrationAxis { get; set; }
        public string DUTType { get; set; }
        public string DUTName { set; get; }

        public void AddMeasurement(Measurement meas)
        {
            AddMeasurement(meas.MeasID, meas.Info);
        }

        public void AddMeasurement(int measID, string measInfo)
        {
            // A linear search by id means each id appears at most once in the list when entries
            // are added only through AddMeasurement.
            var meas = Measurements.FirstOrDefault(x => x.MeasID == measID);
            if (meas != null)
                meas.Count++;
            else
                Measurements.Add(new Measurement(measID, measInfo));
        }

        public List<Measurement> Measurements { get; set; }

        public IOrderedEnumerable<Measurement> SortedMeasurements { get { return Measurements.OrderBy(x => x.MeasID); } }
    }
}
