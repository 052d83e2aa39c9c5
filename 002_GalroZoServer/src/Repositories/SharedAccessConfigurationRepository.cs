/*
 * Stores one on/off shared-access flag per agent in the SharedAccessConfiguration table, opening a
 * new connection from the factory for each call. Reading returns a nullable bool, so an agent with
 * no row can be told apart from one explicitly set to false. Saving creates the row on first use
 * and updates it afterwards.
 */
using GalroZo.Server.Database;
using Microsoft.Data.SqlClient;
using System.Data;

namespace GalroZo.Server.Repositories;

public class SharedAccessConfigurationRepository
{
    private readonly SqlConnectionFactory _connectionFactory;

    public SharedAccessConfigurationRepository(SqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
    }

    /// <summary>
    /// ExecuteScalarAsync yields null when no row matches and DBNull when the column holds NULL.
    /// Both map to null here, while a stored bit becomes true or false.
    /// </summary>
    public async Task<bool?> GetEnabledAsync(Guid agentId, CancellationToken cancellationToken = default)
    {
        await using var connection = _connectionFactory.CreateConnection();

        await connection.OpenAsync(cancellationToken);

        await using var command = new SqlCommand(
            """
            SELECT
                IsEnabled
            FROM dbo.SharedAccessConfiguration
            WHERE AgentId = @AgentId;
            """,
            connection);

        command.Parameters.Add("@AgentId", SqlDbType.UniqueIdentifier).Value = agentId;

        var result = await command.ExecuteScalarAsync(cancellationToken);

        if (result == null || result == DBNull.Value)
        {
            return null;
        }

        return Convert.ToBoolean(result);
    }

    /// <summary>
    /// Upserts in one batch. An existing row keeps its id and CreatedAtUtc and only gets the new
    /// flag and a fresh UpdatedAtUtc. A first save inserts a NEWID key with both timestamps set
    /// from the server clock.
    /// </summary>
    public async Task SaveAsync(Guid agentId, bool isEnabled, CancellationToken cancellationToken = default)
    {
        await using var connection = _connectionFactory.CreateConnection();

        await connection.OpenAsync(cancellationToken);

        await using var command = new SqlCommand(
            """
            IF EXISTS
            (
                SELECT 1
                FROM dbo.SharedAccessConfiguration
                WHERE AgentId = @AgentId
            )
            BEGIN
                UPDATE dbo.SharedAccessConfiguration
                SET
                    IsEnabled = @IsEnabled,
                    UpdatedAtUtc = SYSUTCDATETIME()
                WHERE AgentId = @AgentId;
            END
            ELSE
            BEGIN
                INSERT INTO dbo.SharedAccessConfiguration
                (
                    SharedAccessConfigurationId,
                    AgentId,
                    IsEnabled,
                    CreatedAtUtc,
                    UpdatedAtUtc
                )
                VALUES
                (
                    NEWID(),
                    @AgentId,
                    @IsEnabled,
                    SYSUTCDATETIME(),
                    SYSUTCDATETIME()
                );
            END
            """,
            connection);

        command.Parameters.Add("@AgentId", SqlDbType.UniqueIdentifier).Value = agentId;
        command.Parameters.Add("@IsEnabled", SqlDbType.Bit).Value = isEnabled;

        await command.ExecuteNonQueryAsync(cancellationToken);
    }
}
