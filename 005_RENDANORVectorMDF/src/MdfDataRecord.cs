/*
 * Holds one sampled row, a timestamp plus channel values, and renders it as a tab-separated text
 * line.
 */
using System.Globalization;

namespace RENDANOR.Vector.MDF
{
    public class MdfDataRecord
    {
        public double Timestamp;

        public object[] Values;

        public override string ToString()
        {
            // Invariant culture with F10 gives ten decimals and a dot separator, e.g. 1.5 becomes
            // 1.5000000000.
            return Timestamp.ToString("F10", CultureInfo.InvariantCulture) + "\t" + string.Join("\t", Values);
        }
    }
}
