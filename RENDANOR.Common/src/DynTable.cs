using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;

namespace RENDANOR.Common
{
    /// <summary>
    /// Column layout of a DynTable: one entry per column in each array, in column order.
    /// </summary>
    public class DynTableDataAttributes
    {
        public string[] ColumNames { get; set; } = new string[0];

        /// <summary>
        /// Alignment of each column, in the caller's own enumeration.
        /// </summary>
        public Array Alignments { get; set; } = new object[0];

        /// <summary>
        /// Format string of each column ("{0:format}"), null for none.
        /// </summary>
        public string[] Formats { get; set; } = new string[0];

        public Type[] DataTypes { get; set; } = new Type[0];
    }

    /// <summary>
    /// The rows of a DynTable, each an ExpandoObject with one member per column, so grids bind
    /// to them by column name.
    /// </summary>
    public class DynRecord : ObservableCollection<ExpandoObject>
    {
    }

    /// <summary>
    /// A table whose columns are known only at run time (the history columns come from the
    /// history configuration).
    /// </summary>
    public interface IDynTable
    {
        DynRecord Records { get; }

        /// <summary>
        /// Adds a row; values are taken in column order.
        /// </summary>
        void AddRecord(object[] values);

        void Clear();
    }

    public class DynTable : IDynTable
    {
        private readonly DynTableDataAttributes attributes;

        public DynTable(DynTableDataAttributes attributes)
        {
            this.attributes = attributes;
        }

        public DynRecord Records { get; } = new DynRecord();

        /// <summary>
        /// Builds the row from the column names and adds it on the UI thread, where the grid
        /// showing Records listens. Values beyond the columns are ignored; missing ones are null.
        /// </summary>
        public void AddRecord(object[] values)
        {
            var record = new ExpandoObject();
            var members = (IDictionary<string, object>)record;
            string[] names = attributes.ColumNames;
            for (int i = 0; i < names.Length; i++)
            {
                members[names[i]] = i < values.Length ? values[i] : null;
            }
            Utils.InvokeHelper(() => Records.Add(record));
        }

        public void Clear()
        {
            Records.Clear();
        }
    }
}
