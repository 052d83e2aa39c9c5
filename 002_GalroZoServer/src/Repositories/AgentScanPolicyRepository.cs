using GalroZo.Server.Database;
using Microsoft.Data.SqlClient;
using System.Data;

namespace GalroZo.Server.Repositories;

/// <summary>
/// Keeps each agent's scan policies in dbo.AgentScanPolicies; only the newest saved one is active.
/// </summary>
public class AgentScanPolicyRepository
{
    private readonly SqlConnectionFactory _connectionFactory;

    public AgentScanPolicyRepository(SqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
    }

    /// <summary>
    /// Deactivates the agent's current policy and inserts the new one as active, in one batch. The
    /// JSON is stored as given; it is not validated here.
    /// </summary>
    public async Task SavePolicyAsync(
        Guid agentId,
        string policyVersion,
        string policyJson,
        CancellationToken cancellationToken = default)
    {
        await using var connection = _connectionFactory.CreateConnection();

        await connection.OpenAsync(cancellationToken);

        await using var command = new SqlCommand(
            """
            UPDATE dbo.AgentScanPolicies
            SET
                IsActive = 0
            WHERE AgentId = @AgentId
            AND IsActive = 1;

            INSERT INTO dbo.AgentScanPolicies
            (
                AgentScanPolicyId,
                AgentId,
                PolicyVersion,
                PolicyJson,
                IsActive,
                CreatedAtUtc
            )
            VALUES
            (
                NEWID(),
                @AgentId,
                @PolicyVersion,
                @PolicyJson,
                1,
                SYSUTCDATETIME()
            );
            """,
            connection);

        command.Parameters.Add("@AgentId", SqlDbType.UniqueIdentifier).Value = agentId;
        command.Parameters.Add("@PolicyVersion", SqlDbType.NVarChar, 20).Value = policyVersion;
        command.Parameters.Add("@PolicyJson", SqlDbType.NVarChar, -1).Value = policyJson;

        await command.ExecuteNonQueryAsync(cancellationToken);
    }

    /// <summary>
    /// Returns null when the agent has no active policy.
    /// </summary>
    public async Task<string?> GetActivePolicyAsync(Guid agentId, CancellationToken cancellationToken = default)
    {
        await using var connection = _connectionFactory.CreateConnection();

        await connection.OpenAsync(cancellationToken);

        await using var command = new SqlCommand(
            """
            SELECT TOP (1)
                PolicyJson
            FROM dbo.AgentScanPolicies
            WHERE AgentId = @AgentId
            AND IsActive = 1
            ORDER BY CreatedAtUtc DESC;
            """,
            connection);

        command.Parameters.Add("@AgentId", SqlDbType.UniqueIdentifier).Value = agentId;

        return await command.ExecuteScalarAsync(cancellationToken) as string;
    }
}
