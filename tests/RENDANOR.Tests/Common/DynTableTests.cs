using System;
using System.Dynamic;
using RENDANOR.Common;
using Xunit;

namespace RENDANOR.Tests.Common
{
    public class DynTableTests
    {
        [Fact]
        public void HistoryRecords_AreReadAndCommentedByColumnName()
        {
            var attributes = new DynTableDataAttributes
            {
                ColumNames = new[] { "Date", "Meas ID", "Comment" },
                DataTypes = new[] { typeof(DateTime), typeof(string), typeof(string) },
                Formats = new[] { "dd.MM.yyyy", null, null }
            };
            IDynTable table = new DynTable(attributes);
            table.AddRecord(new object[] { new DateTime(2021, 3, 5), "17", "" });
            table.AddRecord(new object[] { new DateTime(2021, 3, 6), "18", "" });

            // Records keep insertion order, so index 1 is the second record added.
            ExpandoObject row = table.Records[1];
            Assert.Equal("18", row.GetExpandoValue("Meas ID"));
            // An unknown column name reads as null instead of throwing.
            Assert.Null(row.GetExpandoValue("Unknown"));
            Extensions.SetExpandoValue(row, "Comment", "checked");
            // The test expects the change made through the row to show up when the record is read
            // again through table.Records.
            Assert.Equal("checked", table.Records[1].GetExpandoValue("Comment"));

            table.Clear();
            Assert.Empty(table.Records);
        }

        [Fact]
        public void RingBuffer_KeepsTheLatestItems()
        {
            var messages = new ObservableRingBuffer<int>(3);
            // Capacity 3 with five adds: 1 and 2 are dropped oldest first, leaving 3, 4, 5 in
            // insertion order.
            for (int i = 1; i <= 5; i++) messages.Add(i);
            Assert.Equal(new[] { 3, 4, 5 }, messages);
        }
    }
}
