/*
 * Migration builder extensions that read an SQL script embedded in the migration's assembly and
 * add it to the migration. The first adds the script as it is, and the second wraps it in a
 * dynamic EXECUTE. Both throw FileNotFoundException when the resource name does not match.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using System.IO;
using System.Reflection;

namespace JALREVIO.Server.Migrations
{
    public static class MigrationUtility
    {
        public static void SqlFromResource(this MigrationBuilder migrationBuilder, Type migrationType, string sqlFileName)
        {
            var assembly = migrationType.Assembly;
            // For example, a migration type in namespace JALREVIO.Server.Migrations with file
            // "x.sql" looks up the resource "JALREVIO.Server.Migrations.x.sql".
            var resourceName = migrationType.Namespace + "." + sqlFileName;

            using (Stream? stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream is null)
                {
                    throw new FileNotFoundException("Unable to find the SQL file from an embedded resource", resourceName);
                }

                using (StreamReader reader = new StreamReader(stream))
                {
                    var result = reader.ReadToEnd();
                    migrationBuilder.Sql(result);
                }
            }
        }

        public static void ExecSqlFromResource(this MigrationBuilder migrationBuilder, Type migrationType, string sqlFileName)
        {
            var assembly = migrationType.Assembly;
            var resourceName = migrationType.Namespace + "." + sqlFileName;

            using (Stream? stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream is null)
                {
                    throw new FileNotFoundException("Unable to find the SQL file from an embedded resource", resourceName);
                }

                using (StreamReader reader = new StreamReader(stream))
                {
                    // Single quotes are doubled so the whole script fits inside one string
                    // literal, and EXECUTE then runs that text as its own batch.
                    var result = reader.ReadToEnd().Replace("'", "''");
                    migrationBuilder.Sql($"EXECUTE('{result}')");
                }
            }
        }
    }
}
