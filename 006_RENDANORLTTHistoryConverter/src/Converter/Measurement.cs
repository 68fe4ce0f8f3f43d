/*
 * Holds one measurement id, its info text and how often it occurred, starting at a count of 1.
 */
namespace RENDANOR.LTT.HistoryConverter.Converter
{
    public class Measurement
    {
        public int MeasID { get; set; }
        public string Info { get; set; }
        public int Count { get; set; }

        public Measurement(int measID, string info)
        {
            MeasID = measID;
            Info = info;
            Count = 1;
        }
    }
}
