/*
 * Returns the total number of rows in dbo.DiscoveryScanJob, opening a fresh connection for each
 * call.
 */
using GalroZo.Server.Database;
using Microsoft.Data.SqlClient;

namespace GalroZo.Server.Repositories;

public sealed class TrialLicenseRepository
{
    private readonly SqlConnectionFactory _connectionFactory;

    public TrialLicenseRepository(SqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
    }

    public async Task<int> GetScanJobCountAsync(
        CancellationToken cancellationToken = default)
    {
        // COUNT(1) over an empty table yields 0 rather than NULL, so an empty table converts to 0.
        const string sql = @"
SELECT COUNT(1)
FROM dbo.DiscoveryScanJob;";

        // await using disposes the command before the connection, in reverse declaration order,
        // whether the method returns or throws.
        await using var connection = _connectionFactory.CreateConnection();
        await connection.OpenAsync(cancellationToken);

        await using var command = new SqlCommand(sql, connection);

        var result = await command.ExecuteScalarAsync(cancellationToken);

        return Convert.ToInt32(result);
    }
}
