// Test stand-in for SQL Server on SQLite: the command EF gets instead of a SqliteCommand; runs the given T-SQL on SQLite.
using System.Collections;
using System.Data;
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

/// <summary>
/// Takes any DbParameter (also the program's SqlParameter) and the given T-SQL; on execution it rewrites the text
/// (TSql), runs SET @x = NEXT VALUE FOR seq itself, and runs everything else on the wrapped SqliteCommand.
/// </summary>
public sealed class StandInCommand : DbCommand
{
	private readonly SqliteCommand _inner;
	private readonly StandInParameterCollection _parameters = new();

	public StandInCommand(SqliteCommand inner) => _inner = inner;

	[System.Diagnostics.CodeAnalysis.AllowNull]
	public override string CommandText { get; set; } = "";
	public override int CommandTimeout { get => _inner.CommandTimeout; set => _inner.CommandTimeout = value; }
	public override CommandType CommandType { get => _inner.CommandType; set => _inner.CommandType = value; }
	public override bool DesignTimeVisible { get; set; }
	public override UpdateRowSource UpdatedRowSource { get => _inner.UpdatedRowSource; set => _inner.UpdatedRowSource = value; }
	protected override DbConnection? DbConnection { get => _inner.Connection; set => _inner.Connection = (SqliteConnection?)value; }
	protected override DbParameterCollection DbParameterCollection => _parameters;
	protected override DbTransaction? DbTransaction { get => _inner.Transaction; set => _inner.Transaction = (SqliteTransaction?)value; }

	public override void Cancel() => _inner.Cancel();
	public override void Prepare() { }
	protected override DbParameter CreateDbParameter() => _inner.CreateParameter();

	public override int ExecuteNonQuery()
	{
		var sql = Prepared();
		if (sql is null)
		{
			return -1;
		}
		if (!TSql.HasNextValueOver(sql))
		{
			_inner.CommandText = sql;
			return _inner.ExecuteNonQuery();
		}

		// The sequences advance by the rows the statement numbered, in the statement's transaction (or one of
		// its own when there is none).
		var own = _inner.Transaction is null ? _inner.Connection!.BeginTransaction() : null;
		if (own is not null)
		{
			_inner.Transaction = own;
		}
		try
		{
			var last = new Dictionary<string, long>();
			_inner.CommandText = TSql.RewriteNextValueOver(sql, name => last[name] = Sequences.Last(_inner, name), out _);
			var rows = _inner.ExecuteNonQuery();
			if (rows > 0)
			{
				foreach (var (name, value) in last)
				{
					Sequences.Set(_inner, name, value + rows);
				}
			}
			own?.Commit();
			return rows;
		}
		finally
		{
			if (own is not null)
			{
				_inner.Transaction = null;
				own.Dispose();
			}
		}
	}

	public override object? ExecuteScalar()
	{
		var sql = Prepared();
		if (sql is null)
		{
			return null;
		}
		_inner.CommandText = Checked(sql);
		return _inner.ExecuteScalar();
	}

	protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
	{
		// A statement consumed here (SET ...) gives an empty result.
		_inner.CommandText = Checked(Prepared() ?? "SELECT NULL WHERE 0");
		return _inner.ExecuteReader(behavior);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			_inner.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Binds the parameters to the SqliteCommand and rewrites the text; returns null when the statement was
	/// consumed here (SET @x = NEXT VALUE FOR seq, SET IDENTITY_INSERT alone).
	/// </summary>
	private string? Prepared()
	{
		_inner.Parameters.Clear();
		foreach (DbParameter p in _parameters)
		{
			if (p is SqliteParameter sqlite)
			{
				_inner.Parameters.Add(sqlite);
			}
			else if (p.Direction is ParameterDirection.Input or ParameterDirection.InputOutput)
			{
				_inner.Parameters.Add(new SqliteParameter(p.ParameterName, p.Value ?? DBNull.Value));
			}
		}

		var sql = TSql.Rewrite(CommandText);
		if (sql.Length == 0)
		{
			return null;
		}
		if (TSql.TryParseNextValueAssignment(sql, out var variable, out var sequence))
		{
			var target = _parameters.Cast<DbParameter>().FirstOrDefault(p => string.Equals(p.ParameterName.TrimStart('@'), variable, StringComparison.OrdinalIgnoreCase))
				?? throw new InvalidOperationException($"SET @{variable} = NEXT VALUE FOR {sequence}: no parameter @{variable}.");
			var value = Sequences.Next(_inner, sequence);
			target.Value = target.DbType switch
			{
				DbType.Int32 => (object)checked((int)value),
				DbType.Int16 => checked((short)value),
				DbType.Decimal => (decimal)value,
				_ => value,
			};
			return null;
		}
		return sql;
	}

	private static string Checked(string sql) => TSql.HasNextValueOver(sql)
		? throw new NotSupportedException("NEXT VALUE FOR ... OVER runs only in statements executed without results (ExecuteSql).")
		: sql;
}

/// <summary>
/// Parameter list that takes any DbParameter.
/// </summary>
public sealed class StandInParameterCollection : DbParameterCollection
{
	private readonly List<DbParameter> _items = [];

	public override int Count => _items.Count;
	public override object SyncRoot => ((ICollection)_items).SyncRoot;

	public override int Add(object value)
	{
		_items.Add((DbParameter)value);
		return _items.Count - 1;
	}

	public override void AddRange(Array values)
	{
		foreach (var value in values)
		{
			Add(value);
		}
	}

	public override void Clear() => _items.Clear();
	public override bool Contains(object value) => _items.Contains((DbParameter)value);
	public override bool Contains(string value) => IndexOf(value) >= 0;
	public override void CopyTo(Array array, int index) => ((ICollection)_items).CopyTo(array, index);
	public override IEnumerator GetEnumerator() => _items.GetEnumerator();
	public override int IndexOf(object value) => _items.IndexOf((DbParameter)value);
	public override int IndexOf(string parameterName) => _items.FindIndex(p => p.ParameterName == parameterName);
	public override void Insert(int index, object value) => _items.Insert(index, (DbParameter)value);
	public override void Remove(object value) => _items.Remove((DbParameter)value);
	public override void RemoveAt(int index) => _items.RemoveAt(index);
	public override void RemoveAt(string parameterName) => _items.RemoveAt(IndexOf(parameterName));
	protected override DbParameter GetParameter(int index) => _items[index];
	protected override DbParameter GetParameter(string parameterName) => _items[IndexOf(parameterName)];
	protected override void SetParameter(int index, DbParameter value) => _items[index] = value;
	protected override void SetParameter(string parameterName, DbParameter value) => _items[IndexOf(parameterName)] = value;
}
