/*
 * Runs scratch checks of array handling: growing a 2-D array by a column, LINQ concatenation and
 * slicing, Length on 1-D and 2-D arrays, building waveforms from a 2-D array, and filling a jagged
 * array. AddColumn and AddRow copy into a new array that is one larger in a single dimension.
 */
using NationalInstruments;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDANOR.TDMS.ReadWrite
{
    internal class WaveformArrayTest
    {
        private static void Main(string [] args)
        {
            // Starting from 2 rows and 0 columns, each AddColumn appends {1, 2} as a new last
            // column, giving 2x1, then 2x2 and finally 2x3.
            int [,] original = new int [2, 0];
            int[] added = new
           int[2] { 1, 2 };
            int[,] andColumn1 = WaveformArrayTest.AddColumn<int>(original,
           added);
            int[,] andColumn2 = WaveformArrayTest.AddColumn<int>(andColumn1,
           added);
            int[,] andColumn3 = WaveformArrayTest.AddColumn<int>(andColumn2,
           added);
            int[] array1 = new int[3] { 1, 2, 3 };
            int[] array2 = new
           int[2] { 4, 5 };
            (((IEnumerable<int>) array1).Concat<int>((IEnumerable<int>) array2)).
           ToArray<int>();
            int[] array = new
           int[3] { 1, 2, 4 };
            int[,] numArray2 = new int [2, 3];
            Console.WriteLine("Length of arr : {0}", (object) array.Length);
            // Length counts every element of a multi-dimensional array, so this prints 6 for the
            // 2x3 array, against 3 for the 1-D array above.
            Console.WriteLine("Length of armulArrrMul : {0}", (object) numArray2.Length);
            (((IEnumerable<int>) new
           int[10] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }).Skip<int>
           (4)).Take<int>(4).ToArray<int>();
            AnalogWaveform<short>.FromArray2D(new short [2, 3]);
            string[][] strArray = new string[3][]
            {
        new string[4],
        new string[2],
        new string[3]
            };
            strArray [0][0] = "TeamCS";
            strArray [1][1] = "Ramanujan";
            strArray [2][2] = "Tesla";
        }

        /// <summary>
        /// A zero-length dimension has upper bound -1, so a 2x0 input gives a 2x1 result with
        /// nothing copied. The new column is filled from row 0: an added array longer than the row
        /// count throws IndexOutOfRangeException, and a shorter one leaves default values in the
        /// remaining rows.
        /// </summary>
        private static T[,] AddColumn<T>(T [,] original, T [] added)
        {
            int upperBound1 = original.GetUpperBound(0);
            int upperBound2 = original.GetUpperBound(1);
            T[,] result = new T [upperBound1 + 1, upperBound2 + 2];
            for (int index1 = 0; index1 <= upperBound1; ++index1)
            {
                for (int index2 = 0; index2 <= upperBound2; ++index2)
                    result [index1, index2] = original [index1, index2];
            }
            for (int index = 0; index < added.Length; ++index)
                result [index, upperBound2 + 1] = added [index];
            return result;
        }

        /// <summary>
        /// Mirrors AddColumn across dimensions: the new last row is filled from column 0, and added
        /// must not be longer than the column count.
        /// </summary>
        private static T[,] AddRow<T>(T [,] original, T [] added)
        {
            int upperBound1 = original.GetUpperBound(0);
            int upperBound2 = original.GetUpperBound(1);
            T[,] result = new T [upperBound1 + 2, upperBound2 + 1];
            for (int index1 = 0; index1 <= upperBound1; ++index1)
            {
                for (int index2 = 0; index2 <= upperBound2; ++index2)
                    result [index1, index2] = original [index1, index2];
            }
            for (int index = 0; index < added.Length; ++index)
                result [upperBound1 + 1, index] = added [index];
            return result;
        }
    }
}
