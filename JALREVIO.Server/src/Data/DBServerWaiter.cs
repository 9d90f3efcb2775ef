/*
 * Holds start-up until SQL Server accepts a connection, trying up to retryCount times with
 * delaySeconds between attempts. If the last attempt also fails, it throws with that attempt's
 * SqlException.
 */
using Microsoft.Data.SqlClient;
using Serilog;

namespace JALREVIO.Server.Data;

public static class DBServerWaiter
{
    public static async Task WaitFor(string connectionString, int retryCount = 10, int delaySeconds = 5)
    {
        Exception? exception = null;
        Log.Information("Testing connection to DB Server.");
        var attempts = 0;
        while (attempts < retryCount)
        {
            try
            {
                // Cleared at the start of each attempt, so after the loop it stays set only when
                // the final attempt failed.
                exception = null;
                using var connection = new SqlConnection(connectionString);
                connection.Open();
                break;
            }
            catch (SqlException ex)
            {
                // Only SqlException is retried. Any other exception leaves the method at once.
                exception = ex;
                if (attempts < retryCount)
                {
                    Log.Warning("DB Server is not ready. Retrying in {delaySeconds}s. Exception: {Message} ...", delaySeconds, ex.Message);
                    await Task.Delay(delaySeconds * 1000);
                    Log.Warning("... retrying connection to DB Server ({attempts}/{retryCount}).", attempts + 1, retryCount);
                }
            }
            attempts++;
        }

        if (exception != null)
        {
            throw new InvalidOperationException($"SQL Server is not ready afte rseveral retrys:", exception);
        }
        Log.Information("Connection to DB Server was successful.");
    }
}
