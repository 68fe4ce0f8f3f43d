using System;
using System.Collections.Generic;

namespace RENDANOR.Common
{
    /// <summary>
    /// Compares strings the way a person reads them: runs of digits are compared by their value,
    /// so "DUT2" comes before "DUT10". The rest is compared case-insensitively.
    /// </summary>
    public class NaturalSortComparer : IComparer<string>
    {
        private readonly bool _ascending;

        public NaturalSortComparer(bool inAscendingOrder = true)
        {
            _ascending = inAscendingOrder;
        }

        public int Compare(string x, string y)
        {
            int result = CompareNatural(x, y);
            return _ascending ? result : -result;
        }

        private static int CompareNatural(string x, string y)
        {
            // The same reference, including two nulls, is equal; otherwise a null sorts before any
            // string.
            if (ReferenceEquals(x, y)) return 0;
            if (x == null) return -1;
            if (y == null) return 1;

            int ix = 0, iy = 0;
            while (ix < x.Length && iy < y.Length)
            {
                if (char.IsDigit(x[ix]) && char.IsDigit(y[iy]))
                {
                    int sx = ix, sy = iy;
                    while (ix < x.Length && char.IsDigit(x[ix])) ix++;
                    while (iy < y.Length && char.IsDigit(y[iy])) iy++;
                    // Leading zeros are dropped, so "007" and "7" compare as the same number; a
                    // run of zeros alone becomes empty, of length 0.
                    string nx = x.Substring(sx, ix - sx).TrimStart('0');
                    string ny = y.Substring(sy, iy - sy).TrimStart('0');
                    // Without leading zeros, the longer run is the larger number (10 after 2).
                    // Runs of equal length compare digit by digit, so runs too long for any
                    // integer type still work.
                    if (nx.Length != ny.Length) return nx.Length.CompareTo(ny.Length);
                    int cmp = string.CompareOrdinal(nx, ny);
                    if (cmp != 0) return cmp;
                }
                else
                {
                    int cmp = char.ToUpperInvariant(x[ix]).CompareTo(char.ToUpperInvariant(y[iy]));
                    if (cmp != 0) return cmp;
                    ix++;
                    iy++;
                }
            }
            // All compared characters were equal, so the string with characters left over sorts
            // after: "DUT" before "DUT1".
            return (x.Length - ix).CompareTo(y.Length - iy);
        }
    }
}
