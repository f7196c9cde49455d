// Stand-in for Mono.Data.SqliteClient: SqliteConnection("URI=file:<path>") on Microsoft.Data.Sqlite; readers load every row at once, GetString gives value.ToString() and throws NullReferenceException on NULL, as Mono's does.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Ms = Microsoft.Data.Sqlite;

namespace Mono.Data.SqliteClient
{
	public class SqliteConnection : IDbConnection
	{
		readonly Ms.SqliteConnection inner;

		public SqliteConnection(string connectionString)
		{
			inner = new Ms.SqliteConnection(new Ms.SqliteConnectionStringBuilder { DataSource = PathOf(connectionString), Pooling = false }.ToString());
			ConnectionString = connectionString;
		}

		// "URI=file:<path>" or "Data Source=<path>", possibly followed by ";..." options.
		static string PathOf(string cs)
		{
			foreach (string part in cs.Split(';'))
			{
				string p = part.Trim();
				if (p.StartsWith("URI=file:", StringComparison.OrdinalIgnoreCase)) return p.Substring("URI=file:".Length);
				if (p.StartsWith("Data Source=", StringComparison.OrdinalIgnoreCase)) return p.Substring("Data Source=".Length);
			}
			return cs;
		}

		public string ConnectionString { get; set; }
		public int ConnectionTimeout => 0;
		public string Database => inner.Database;
		public ConnectionState State => inner.State;
		public void Open() => inner.Open();
		public void Close() => inner.Close();
		public void Dispose() => inner.Dispose();
		public IDbCommand CreateCommand() => new SqliteCommand(inner.CreateCommand(), this);
		public IDbTransaction BeginTransaction() => inner.BeginTransaction();
		public IDbTransaction BeginTransaction(IsolationLevel il) => inner.BeginTransaction(il);
		public void ChangeDatabase(string databaseName) => inner.ChangeDatabase(databaseName);
	}

	public class SqliteCommand : IDbCommand
	{
		readonly Ms.SqliteCommand inner;
		IDbConnection connection;

		internal SqliteCommand(Ms.SqliteCommand inner, IDbConnection connection) { this.inner = inner; this.connection = connection; }

		public string CommandText { get => inner.CommandText; set => inner.CommandText = value; }
		public int CommandTimeout { get => inner.CommandTimeout; set => inner.CommandTimeout = value; }
		public CommandType CommandType { get => inner.CommandType; set => inner.CommandType = value; }
		public IDbConnection Connection { get => connection; set => connection = value; }
		public IDataParameterCollection Parameters => inner.Parameters;
		public IDbTransaction Transaction { get => inner.Transaction; set => inner.Transaction = (Ms.SqliteTransaction)value; }
		public UpdateRowSource UpdatedRowSource { get => inner.UpdatedRowSource; set => inner.UpdatedRowSource = value; }
		public void Cancel() => inner.Cancel();
		public IDbDataParameter CreateParameter() => inner.CreateParameter();
		public void Prepare() => inner.Prepare();
		public void Dispose() => inner.Dispose();
		public int ExecuteNonQuery() => inner.ExecuteNonQuery();
		public object ExecuteScalar() => inner.ExecuteScalar();
		/// <summary>
		/// The behavior argument is ignored, so CommandBehavior.CloseConnection does not close the
		/// connection when the reader is closed, unlike the ADO.NET contract.
		/// </summary>
		public IDataReader ExecuteReader(CommandBehavior behavior) => ExecuteReader();

		// Runs every statement; the rows of the first one that has columns are kept.
		public IDataReader ExecuteReader()
		{
			List<string> names = null;
			List<object[]> rows = new List<object[]>();
			int changed;
			using (Ms.SqliteDataReader r = inner.ExecuteReader())
			{
				do
				{
					if (names != null || r.FieldCount == 0) continue;
					names = new List<string>();
					for (int i = 0; i < r.FieldCount; i++) names.Add(r.GetName(i));
					while (r.Read())
					{
						object[] row = new object[r.FieldCount];
						r.GetValues(row);
						rows.Add(row);
					}
				} while (r.NextResult());
				changed = r.RecordsAffected;
			}
			return new SqliteDataReader(names ?? new List<string>(), rows, changed);
		}
	}

	public class SqliteDataReader : IDataReader
	{
		readonly List<string> names;
		readonly List<object[]> rows;
		int current = -1;
		bool closed;

		internal SqliteDataReader(List<string> names, List<object[]> rows, int recordsAffected)
		{
			this.names = names;
			this.rows = rows;
			RecordsAffected = recordsAffected;
		}

		object Value(int i) => rows[current][i];

		public int FieldCount => names.Count;
		public string GetName(int i) => names[i];
		public bool Read() => ++current < rows.Count;
		public bool IsDBNull(int i) => Value(i) is DBNull;

		// As the Mono library: value.ToString(), which throws NullReferenceException on NULL.
		public string GetString(int i)
		{
			object v = Value(i);
			if (v is DBNull) throw new NullReferenceException();
			return Convert.ToString(v, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Closing only sets the flag: rows can still be read afterwards, where an ADO.NET reader
		/// throws InvalidOperationException.
		/// </summary>
		public void Close() { closed = true; }
		public void Dispose() { closed = true; }
		public bool IsClosed => closed;
		public int Depth => 0;
		public int RecordsAffected { get; }
		/// <summary>
		/// Always false, because ExecuteReader keeps a single result set; a real reader would move
		/// on to the next statement's rows here.
		/// </summary>
		public bool NextResult() => false;
		public DataTable GetSchemaTable() => null;
		public object this[int i] => Value(i);
		public object this[string name] => Value(GetOrdinal(name));
		public int GetOrdinal(string name) => names.IndexOf(name);
		public object GetValue(int i) => Value(i);
		public int GetValues(object[] values)
		{
			int n = Math.Min(values.Length, FieldCount);
			Array.Copy(rows[current], values, n);
			return n;
		}
		public string GetDataTypeName(int i) => Value(i).GetType().Name;
		public Type GetFieldType(int i) => Value(i).GetType();
		public bool GetBoolean(int i) => Convert.ToBoolean(Value(i), CultureInfo.InvariantCulture);
		public byte GetByte(int i) => Convert.ToByte(Value(i), CultureInfo.InvariantCulture);
		public char GetChar(int i) => Convert.ToChar(Value(i), CultureInfo.InvariantCulture);
		public DateTime GetDateTime(int i) => Convert.ToDateTime(Value(i), CultureInfo.InvariantCulture);
		public decimal GetDecimal(int i) => Convert.ToDecimal(Value(i), CultureInfo.InvariantCulture);
		public double GetDouble(int i) => Convert.ToDouble(Value(i), CultureInfo.InvariantCulture);
		public float GetFloat(int i) => Convert.ToSingle(Value(i), CultureInfo.InvariantCulture);
		public Guid GetGuid(int i) => Guid.Parse(GetString(i));
		public short GetInt16(int i) => Convert.ToInt16(Value(i), CultureInfo.InvariantCulture);
		public int GetInt32(int i) => Convert.ToInt32(Value(i), CultureInfo.InvariantCulture);
		public long GetInt64(int i) => Convert.ToInt64(Value(i), CultureInfo.InvariantCulture);
		public IDataReader GetData(int i) => throw new NotSupportedException();

		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferOffset, int length)
		{
			byte[] data = (byte[])Value(i);
			if (buffer == null) return data.Length;
			int n = (int)Math.Max(0, Math.Min(length, data.Length - fieldOffset));
			Array.Copy(data, fieldOffset, buffer, bufferOffset, n);
			return n;
		}

		public long GetChars(int i, long fieldOffset, char[] buffer, int bufferOffset, int length)
		{
			string s = GetString(i);
			if (buffer == null) return s.Length;
			int n = (int)Math.Max(0, Math.Min(length, s.Length - fieldOffset));
			s.CopyTo((int)fieldOffset, buffer, bufferOffset, n);
			return n;
		}
	}
}
