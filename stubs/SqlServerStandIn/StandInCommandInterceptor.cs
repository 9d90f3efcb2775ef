// Test stand-in for SQL Server on SQLite: hands EF a StandInCommand for every command it creates.
using System.Data.Common;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore.Diagnostics;

namespace SqlServerStandIn;

/// <summary>
/// EF adds the parameters before any executing hook sees the text, and a SqliteCommand rejects the program's
/// SqlParameter; so every command EF creates is a StandInCommand, which takes any DbParameter.
/// </summary>
public class StandInCommandInterceptor : DbCommandInterceptor
{
	public override InterceptionResult<DbCommand> CommandCreating(CommandCorrelatedEventData eventData, InterceptionResult<DbCommand> result)
	{
		if (result.HasResult || eventData.Connection is not SqliteConnection connection)
		{
			return result;
		}
		return InterceptionResult<DbCommand>.SuppressWithResult(new StandInCommand(connection.CreateCommand()));
	}
}
