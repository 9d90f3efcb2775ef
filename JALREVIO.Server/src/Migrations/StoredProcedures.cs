namespace JALREVIO.Server.Migrations
{
    /// <summary>
    /// Marker type for the embedded .sql scripts: its namespace is the prefix of their resource
    /// names (see MigrationUtility).
    /// </summary>
    public class StoredProcedures
    {
    }
}
