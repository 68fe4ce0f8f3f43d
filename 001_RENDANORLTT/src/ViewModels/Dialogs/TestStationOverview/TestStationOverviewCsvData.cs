/*
 * Holds a fixed-size grid of strings sized at construction, where reads outside the grid return an
 * empty string and writes outside it are ignored; the first two columns are not counted as
 * stations.
 */
using System;

namespace RENDANOR.LTT.ViewModels.Dialogs.TestStationOverview
{
    /// <summary>
    /// Can contain arbitrary data that should be properly displayed as a csv.
    /// </summary>
    public class TestStationOverviewCsvData
    {
        public int NumOfColumns { get; private set; }
        public int NumOfRows { get; private set; }
        public int NumOfStations { get; private set; }
        private const int TESTSTATION_START_COLUMN_POSITION = 2;

        public TestStationOverviewCsvData(int numOfRows, int numOfColumns)
        {
            // At least one row and two columns are required; for example 3 rows by 5 columns gives
            // NumOfStations 3.
            if (numOfRows < 1 || numOfColumns < 2) throw new InvalidOperationException("Number of rows must be greater than one, number of columns greater than two");
            NumOfRows = numOfRows;
            NumOfColumns = numOfColumns;
            NumOfStations = NumOfColumns - 2;
            Data = new string[NumOfRows, NumOfColumns];
        }

        public string GetValue(int row, int column)
        {
            // In-range cells that were never set still return null, since a new string array
            // starts with null entries.
            if (RowAndColumnAreValid(row, column))
                return Data[row, column];
            else
                return string.Empty;
        }

        public void SetValue(int row, int column, string value)
        {
            // Null is stored as an empty string and other values are trimmed, so " 12 " is stored
            // as "12".
            if (RowAndColumnAreValid(row, column))
                Data[row, column] = value == null ? string.Empty : value.Trim();
        }

        private string[,] Data { get; set; }

        private bool RowAndColumnAreValid(int row, int column)
        {
            return row >= 0 && column >= 0 && row < NumOfRows && column < NumOfColumns;
        }
    }
}
