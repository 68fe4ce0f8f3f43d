/*
 * Console scratch test of array handling. It grows a 2D array one column at a time, concatenates
 * and slices 1D arrays, prints lengths, builds a waveform from a 2D array and fills a jagged
 * array.
 */
using System;
using System.Linq;
using NationalInstruments;

namespace RENDANOR.TDMS.ReadWrite
{
    class WaveformArrayTest
    {
        static void Main(string[] args)
        {

            int[,] arr = new int[2, 0];    //create a 2D array successfully, here
            int[] nums = { 1, 2 };
            // Starting from a 2 by 0 array, each call adds a column of {1, 2}, so after three
            // calls arr is 2 by 3.
            arr = AddColumn(arr, nums);
            arr = AddColumn(arr, nums);
            arr = AddColumn(arr, nums);

            int[] arr1 = { 1, 2, 3 };
            int[] arr2 = { 4, 5 };
            int[] arr3 = arr1.Concat(arr2).ToArray();
            int[] arr4 = { 1, 2, 4 };
            int[,] arrMul = new int[2, 3];
            Console.WriteLine("Length of arr : {0}", arr4.Length);
            // Length of a 2D array counts all elements, here 2 times 3, so this prints 6.
            Console.WriteLine("Length of armulArrrMul : {0}", arrMul.Length);
            int[] arr5 = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
            // Skips the values 1 to 4 and takes the next four, giving {5, 6, 7, 8}.
            int[] arr6 = arr5.Skip(4).Take(4).ToArray();
            AnalogWaveform<short>.FromArray2D(new short[2, 3]);

            //Jagged arrays
            string[][] sarr = { new string[4], new string[2], new string[3] };
            sarr[0][0] = "TeamCS";
            sarr[1][1] = "Ramanujan";
            sarr[2][2] = "Tesla";

        }

        private static T[,] AddColumn<T>(T[,] original, T[] added)
        {
            // GetUpperBound returns length minus one, so an empty second dimension gives N = -1
            // and the copy loop does nothing. If added has more items than there are rows,
            // IndexOutOfRangeException is thrown. If it has fewer, the remaining cells keep their
            // default value.
            int M = original.GetUpperBound(0);
            int N = original.GetUpperBound(1);
            T[,] ret = new T[M + 1, N + 2];
            for (int m = 0; m <= M; ++m)   //copy old array to new array with empty column at end
                for (int n = 0; n <= N; ++n)
                    ret[m, n] = original[m, n];
            for (int m = 0; m<added.Length; ++m)
                ret[m, N + 1] = added[m];
            return ret;
        }

        private static T[,] AddRow<T>(T[,] original, T[] added)
        {
            int M = original.GetUpperBound(0);
            int N = original.GetUpperBound(1);
            T[,] ret = new T[M + 2, N + 1];
            for (int m = 0; m <= M; ++m)   //copy old array to new array with empty row at end
                for (int n = 0; n <= N; ++n)
                    ret[m, n] = original[m, n];
            for (int m = 0; m < added.Length; ++m)
                ret[M + 1, m] = added[m];
            return ret;
        }
    }
}
