/*
 * Builds SQL Server connections from the GalroZo connection string. The constructor reads the
 * string once and throws InvalidOperationException if it is absent, so a missing setting fails
 * when the factory is created. Each CreateConnection call returns a new, unopened connection that
 * the caller must open and dispose.
 */
using Microsoft.Data.SqlClient;

namespace GalroZo.Server.Database;

public class SqlConnectionFactory
{
    private readonly string _connectionString;

    public SqlConnectionFactory(IConfiguration configuration)
    {
        _connectionString =
            configuration.GetConnectionString("GalroZo")
            ?? throw new InvalidOperationException(
                "The GalroZo database connection string is missing.");
    }

    public SqlConnection CreateConnection()
    {
        return new SqlConnection(_connectionString);
    }
}
