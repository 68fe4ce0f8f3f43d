// Stand-in for the MySQL EF6 provider (MySql.Data.EntityFramework): the command EF runs. It hands the
// work to MySql.Data and converts each result column to the CLR type the command tree expects
// (MySQL returns COUNT as a 64-bit number, flags as integers, and so on).
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Globalization;

namespace MySql.Data.MySqlClient
{
    internal class EFMySqlCommand : DbCommand, ICloneable
    {
        private readonly MySqlCommand inner;
        private readonly Type[] resultTypes;

        public EFMySqlCommand(MySqlCommand inner, Type[] resultTypes)
        {
            this.inner = inner;
            this.resultTypes = resultTypes;
        }

        public object Clone()
        {
            return new EFMySqlCommand((MySqlCommand)inner.Clone(), resultTypes);
        }

        public override string CommandText { get { return inner.CommandText; } set { inner.CommandText = value; } }
        public override int CommandTimeout { get { return inner.CommandTimeout; } set { inner.CommandTimeout = value; } }
        public override CommandType CommandType { get { return inner.CommandType; } set { inner.CommandType = value; } }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get { return inner.UpdatedRowSource; } set { inner.UpdatedRowSource = value; } }
        protected override DbConnection DbConnection { get { return inner.Connection; } set { inner.Connection = (MySqlConnection)value; } }
        protected override DbParameterCollection DbParameterCollection { get { return inner.Parameters; } }
        protected override DbTransaction DbTransaction { get { return inner.Transaction; } set { inner.Transaction = (MySqlTransaction)value; } }
        public override void Cancel() { inner.Cancel(); }
        public override int ExecuteNonQuery() { return inner.ExecuteNonQuery(); }
        public override object ExecuteScalar() { return inner.ExecuteScalar(); }
        public override void Prepare() { inner.Prepare(); }
        protected override DbParameter CreateDbParameter() { return inner.CreateParameter(); }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            // SequentialAccess is dropped: the conversion below reads columns in any order.
            return new EFMySqlDataReader(inner.ExecuteReader(behavior & ~CommandBehavior.SequentialAccess), resultTypes);
        }
    }

    internal class EFMySqlDataReader : DbDataReader
    {
        private readonly DbDataReader inner;
        private readonly Type[] types;

        public EFMySqlDataReader(DbDataReader inner, Type[] types)
        {
            this.inner = inner;
            this.types = types;
        }

        public override object GetValue(int ordinal)
        {
            var v = inner.GetValue(ordinal);
            if (types == null || ordinal >= types.Length || v == null || v is DBNull) return v;
            var t = types[ordinal];
            if (t == null || t.IsInstanceOfType(v)) return v;
            if (t == typeof(Guid)) return new Guid(v.ToString());
            if (t == typeof(bool) && v is string) return v.ToString() != "0";
            return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
        }

        public override int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < n; i++) values[i] = GetValue(i);
            return n;
        }

        public override Type GetFieldType(int ordinal)
        {
            return types != null && ordinal < types.Length && types[ordinal] != null ? types[ordinal] : inner.GetFieldType(ordinal);
        }

        public override bool GetBoolean(int ordinal) { return (bool)GetValue(ordinal); }
        public override byte GetByte(int ordinal) { return (byte)GetValue(ordinal); }
        public override char GetChar(int ordinal) { return (char)GetValue(ordinal); }
        public override DateTime GetDateTime(int ordinal) { return (DateTime)GetValue(ordinal); }
        public override decimal GetDecimal(int ordinal) { return (decimal)GetValue(ordinal); }
        public override double GetDouble(int ordinal) { return (double)GetValue(ordinal); }
        public override float GetFloat(int ordinal) { return (float)GetValue(ordinal); }
        public override Guid GetGuid(int ordinal) { return (Guid)GetValue(ordinal); }
        public override short GetInt16(int ordinal) { return (short)GetValue(ordinal); }
        public override int GetInt32(int ordinal) { return (int)GetValue(ordinal); }
        public override long GetInt64(int ordinal) { return (long)GetValue(ordinal); }
        public override string GetString(int ordinal) { return (string)GetValue(ordinal); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override string GetDataTypeName(int ordinal) { return inner.GetDataTypeName(ordinal); }
        public override string GetName(int ordinal) { return inner.GetName(ordinal); }
        public override int GetOrdinal(string name) { return inner.GetOrdinal(name); }
        public override bool IsDBNull(int ordinal) { return inner.IsDBNull(ordinal); }
        public override int FieldCount { get { return inner.FieldCount; } }
        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
        public override int RecordsAffected { get { return inner.RecordsAffected; } }
        public override bool HasRows { get { return inner.HasRows; } }
        public override bool IsClosed { get { return inner.IsClosed; } }
        public override int Depth { get { return inner.Depth; } }
        public override bool NextResult() { return inner.NextResult(); }
        public override bool Read() { return inner.Read(); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }
        public override DataTable GetSchemaTable() { return inner.GetSchemaTable(); }
        public override void Close() { inner.Close(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing) inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
