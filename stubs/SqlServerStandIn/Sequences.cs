// Test stand-in for SQL Server on SQLite: the program's sequences (seqChecklists, seqDefects, ...) as rows of a table.
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

/// <summary>
/// Table __Sequences(Name, Value) holds the last value each sequence gave, created on first use; a sequence
/// without a row starts at 1000, as the program's sequences do. Runs in the command's transaction.
/// </summary>
internal static class Sequences
{
	private const long StartValue = 1000;

	public static long Next(SqliteCommand statement, string name) => (long)Run(statement, name, StartValue, """
		INSERT INTO __Sequences (Name, Value) VALUES ($name, $value)
		ON CONFLICT (Name) DO UPDATE SET Value = Value + 1
		RETURNING Value
		""")!;

	public static long Last(SqliteCommand statement, string name)
		=> Run(statement, name, 0, "SELECT Value FROM __Sequences WHERE Name = $name") as long? ?? StartValue - 1;

	public static void Set(SqliteCommand statement, string name, long value) => Run(statement, name, value, """
		INSERT INTO __Sequences (Name, Value) VALUES ($name, $value)
		ON CONFLICT (Name) DO UPDATE SET Value = excluded.Value
		""");

	private static object? Run(SqliteCommand statement, string name, long value, string sql)
	{
		using var command = statement.Connection!.CreateCommand();
		command.Transaction = statement.Transaction;
		command.CommandText = "CREATE TABLE IF NOT EXISTS __Sequences (Name TEXT NOT NULL COLLATE NOCASE PRIMARY KEY, Value INTEGER NOT NULL)";
		command.ExecuteNonQuery();
		command.CommandText = sql;
		command.Parameters.AddWithValue("$name", name);
		command.Parameters.AddWithValue("$value", value);
		return command.ExecuteScalar();
	}
}
