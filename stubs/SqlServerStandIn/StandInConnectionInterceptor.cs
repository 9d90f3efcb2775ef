// Test stand-in for SQL Server on SQLite: registers the T-SQL scalar functions the program calls that SQLite lacks.
using System.Data.Common;
using System.Globalization;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore.Diagnostics;

namespace SqlServerStandIn;

/// <summary>
/// On every opened connection: charindex(needle, haystack). The bundled SQLite already has iif and concat;
/// isnull is a keyword in SQLite's grammar, so it cannot be a function there and StandInCommand rewrites it.
/// </summary>
public class StandInConnectionInterceptor : DbConnectionInterceptor
{
	public override void ConnectionOpened(DbConnection connection, ConnectionEndEventData eventData)
		=> Register(connection);

	public override Task ConnectionOpenedAsync(DbConnection connection, ConnectionEndEventData eventData, CancellationToken cancellationToken = default)
	{
		Register(connection);
		return Task.CompletedTask;
	}

	private static void Register(DbConnection connection)
	{
		if (connection is SqliteConnection sqlite)
		{
			sqlite.CreateFunction<object?, object?, int?>("charindex", CharIndex, isDeterministic: true);
		}
	}

	/// <summary>
	/// SQL Server CHARINDEX: 1-based position of needle in haystack, 0 when absent (also for an empty needle),
	/// NULL when either is NULL; compared case-insensitively like the default SQL Server collation.
	/// </summary>
	public static int? CharIndex(object? needle, object? haystack)
	{
		if (needle is null or DBNull || haystack is null or DBNull)
		{
			return null;
		}
		var n = Convert.ToString(needle, CultureInfo.InvariantCulture) ?? "";
		var h = Convert.ToString(haystack, CultureInfo.InvariantCulture) ?? "";
		if (n.Length == 0)
		{
			return 0;
		}
		return h.IndexOf(n, StringComparison.OrdinalIgnoreCase) + 1;
	}
}
