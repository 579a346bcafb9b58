// Part of a stand-in EF6 provider for PostgreSQL (standing in for SQL Server's), written for this
// project's queries.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;

namespace AlriLio.EF6Npgsql
{
    /// <summary>
    /// A reader over results held in memory, every result set of the source read at construction.
    /// The first result's values are converted to the CLR types EF expects where PostgreSQL
    /// returns another one (count() is bigint where EF reads an int, sum(int) is bigint, ...).
    /// </summary>
    internal sealed class BufferedDataReader : DbDataReader
    {
        sealed class Result
        {
            public string[] Names;
            public Type[] Types;
            public string[] TypeNames;
            public readonly List<object[]> Rows = new List<object[]>();
        }

        readonly List<Result> results = new List<Result>();
        int resultIndex;
        int rowIndex = -1;
        bool closed;

        public BufferedDataReader(DbDataReader source, Type[] columnTypes)
        {
            do
            {
                var count = source.FieldCount;
                if (results.Count == 0 && columnTypes != null && columnTypes.Length != count)
                    throw new InvalidOperationException(
                        "The query returned " + count + " columns where EF expects " + columnTypes.Length + ".");
                var result = new Result { Names = new string[count], Types = new Type[count], TypeNames = new string[count] };
                for (var i = 0; i < count; i++)
                {
                    result.Names[i] = source.GetName(i);
                    result.Types[i] = results.Count == 0 && columnTypes != null ? columnTypes[i] : source.GetFieldType(i);
                    result.TypeNames[i] = source.GetDataTypeName(i);
                }
                while (source.Read())
                {
                    var row = new object[count];
                    source.GetValues(row);
                    for (var i = 0; i < count; i++)
                        if (!(row[i] is DBNull) && !result.Types[i].IsInstanceOfType(row[i]))
                            row[i] = Convert.ChangeType(row[i], result.Types[i], CultureInfo.InvariantCulture);
                    result.Rows.Add(row);
                }
                results.Add(result);
            }
            while (source.NextResult());
            RecordsAffected = source.RecordsAffected;
        }

        Result Current => results[resultIndex];
        object[] Row => Current.Rows[rowIndex];

        public override bool Read()
        {
            if (rowIndex < Current.Rows.Count)
                rowIndex++;
            return rowIndex < Current.Rows.Count;
        }

        public override bool NextResult()
        {
            if (resultIndex + 1 >= results.Count)
                return false;
            resultIndex++;
            rowIndex = -1;
            return true;
        }

        /// <summary>
        /// Close only sets the flag: Read and the getters keep serving the buffered rows
        /// afterwards, whereas SqlDataReader throws InvalidOperationException on reads after Close.
        /// </summary>
        public override void Close() => closed = true;
        public override bool IsClosed => closed;
        public override int RecordsAffected { get; }
        public override int Depth => 0;
        public override bool HasRows => Current.Rows.Count > 0;
        public override int FieldCount => Current.Names.Length;

        public override string GetName(int ordinal) => Current.Names[ordinal];
        public override Type GetFieldType(int ordinal) => Current.Types[ordinal];
        public override string GetDataTypeName(int ordinal) => Current.TypeNames[ordinal];

        public override int GetOrdinal(string name)
        {
            // Names match case-insensitively only, and the first hit wins; SqlDataReader prefers
            // an exact-case match, so with two columns whose names differ only by case this reader
            // can return the other one.
            var ordinal = Array.FindIndex(Current.Names, n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
            if (ordinal < 0)
                throw new IndexOutOfRangeException("No column named " + name + ".");
            return ordinal;
        }

        public override object GetValue(int ordinal) => Row[ordinal];
        public override object this[int ordinal] => Row[ordinal];
        public override object this[string name] => Row[GetOrdinal(name)];
        public override bool IsDBNull(int ordinal) => Row[ordinal] is DBNull;

        public override int GetValues(object[] values)
        {
            var count = Math.Min(values.Length, Row.Length);
            Array.Copy(Row, values, count);
            return count;
        }

        public override bool GetBoolean(int ordinal) => Get<bool>(ordinal);
        public override byte GetByte(int ordinal) => Get<byte>(ordinal);
        public override char GetChar(int ordinal) => Get<char>(ordinal);
        public override DateTime GetDateTime(int ordinal) => Get<DateTime>(ordinal);
        public override decimal GetDecimal(int ordinal) => Get<decimal>(ordinal);
        public override double GetDouble(int ordinal) => Get<double>(ordinal);
        public override float GetFloat(int ordinal) => Get<float>(ordinal);
        public override Guid GetGuid(int ordinal) => Get<Guid>(ordinal);
        public override short GetInt16(int ordinal) => Get<short>(ordinal);
        public override int GetInt32(int ordinal) => Get<int>(ordinal);
        public override long GetInt64(int ordinal) => Get<long>(ordinal);
        public override string GetString(int ordinal) => Get<string>(ordinal);

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) =>
            Copy(Get<byte[]>(ordinal), dataOffset, buffer, bufferOffset, length);

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) =>
            Copy(Get<string>(ordinal).ToCharArray(), dataOffset, buffer, bufferOffset, length);

        public override IEnumerator GetEnumerator() => new DbEnumerator(this);

        T Get<T>(int ordinal)
        {
            var value = Row[ordinal];
            // A value of another type is converted with Convert.ChangeType rather than rejected;
            // SqlDataReader's typed getters such as GetInt32 throw InvalidCastException when the
            // column holds another type.
            return value is T typed ? typed : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>GetBytes/GetChars: the whole length when buffer is null, else the part copied.</summary>
        static long Copy<T>(T[] data, long dataOffset, T[] buffer, int bufferOffset, int length)
        {
            if (buffer == null)
                return data.Length;
            var count = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
            Array.Copy(data, dataOffset, buffer, bufferOffset, count);
            return count;
        }
    }
}
