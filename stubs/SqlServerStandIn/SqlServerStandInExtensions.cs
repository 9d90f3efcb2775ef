// Test stand-in for SQL Server on SQLite: the one entry point a test-side context calls instead of UseSqlServer.
using Microsoft.EntityFrameworkCore;

namespace SqlServerStandIn;

public static class SqlServerStandInExtensions
{
	/// <summary>
	/// Uses SQLite in place of SQL Server and adds what the program's given T-SQL needs that SQLite lacks:
	/// the function charindex on every opened connection, and a command that runs
	/// SET @x = NEXT VALUE FOR seq, NEXT VALUE FOR seq OVER (...), SET IDENTITY_INSERT, isnull(...) and
	/// strings joined with +.
	/// </summary>
	public static DbContextOptionsBuilder UseSqlServerStandIn(this DbContextOptionsBuilder options, string sqliteConnectionString)
	{
		return options
			.UseSqlite(sqliteConnectionString)
			.AddInterceptors(new StandInConnectionInterceptor(), new StandInCommandInterceptor());
	}
}
