/*
 * Stores and reads agents in dbo.Agents for the server, opening a new connection for each call.
 * Registration looks up IsActive first and then either inserts or updates, so an agent's row is
 * created once and refreshed on each later registration. Retirement sets IsActive to 0 and
 * RegistrationStatus to 'Retired', after which heartbeats, acceptance checks and registration all
 * fail for that id. GetAgentsAsync returns every row for listing.
 */
using GalroZo.Server.Database;
using GalroZo.Server.DTOs;
using GalroZo.Shared.Models;
using Microsoft.Data.SqlClient;
using System.Data;

namespace GalroZo.Server.Repositories;

/// <summary>
/// Keeps one row per agent in dbo.Agents. No endpoint approves agents, so a new or active agent is
/// accepted when it registers; a retired agent stays refused.
/// </summary>
public class AgentRepository
{
    /// <summary>
    /// Written on every accepted registration, and matched by the literal 'Accepted' in the
    /// heartbeat and acceptance queries, so the two values must stay equal.
    /// </summary>
    private const string AcceptedStatus = "Accepted";

    private readonly SqlConnectionFactory _connectionFactory;

    public AgentRepository(SqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
    }

    /// <summary>
    /// Inserts a new agent, or refreshes the details and last-seen time of an active one. A
    /// retired agent's row is left as it is and the registration is refused.
    /// </summary>
    public async Task<AgentRegistrationResult> RegisterOrUpdateAsync(
        AgentRegistrationRequest request,
        CancellationToken cancellationToken = default)
    {
        // Each method opens its own connection and disposes it when the method returns, so no
        // connection is shared between calls.
        await using var connection = _connectionFactory.CreateConnection();

        await connection.OpenAsync(cancellationToken);

        await using var lookup = new SqlCommand(
            """
            SELECT
                IsActive
            FROM dbo.Agents
            WHERE AgentId = @AgentId;
            """,
            connection);

        lookup.Parameters.Add("@AgentId", SqlDbType.UniqueIdentifier).Value = request.AgentId;

        // ExecuteScalar returns null when no row matches, which marks a new agent; otherwise it
        // holds that row's IsActive bit.
        var isActive = await lookup.ExecuteScalarAsync(cancellationToken);

        // Only a row with IsActive = 0 is refused. Nothing in the row changes and no exception is
        // raised, so the caller reports the refusal from the result.
        if (isActive != null && !Convert.ToBoolean(isActive))
        {
            return new AgentRegistrationResult
            {
                IsAccepted = false,
                AgentId = request.AgentId,
                RegistrationStatus = "Retired",
                Message = "The Agent has been retired and cannot register again."
            };
        }

        // A known agent keeps its registration time; only its reported details and last-seen time
        // change.
        await using var command = new SqlCommand(
            isActive == null
                ? """
                  INSERT INTO dbo.Agents
                  (
                      AgentId,
                      AgentName,
                      MachineName,
                      MachineFingerprint,
                      IpAddress,
                      WindowsUser,
                      OperatingSystem,
                      AgentVersion,
                      RegistrationStatus,
                      IsActive,
                      RegisteredAtUtc,
                      LastSeenAtUtc
                  )
                  VALUES
                  (
                      @AgentId,
                      @AgentName,
                      @MachineName,
                      @MachineFingerprint,
                      @IpAddress,
                      @WindowsUser,
                      @OperatingSystem,
                      @AgentVersion,
                      @RegistrationStatus,
                      1,
                      SYSUTCDATETIME(),
                      SYSUTCDATETIME()
                  );
                  """
                : """
                  UPDATE dbo.Agents
                  SET
                      AgentName = @AgentName,
                      MachineName = @MachineName,
                      MachineFingerprint = @MachineFingerprint,
                      IpAddress = @IpAddress,
                      WindowsUser = @WindowsUser,
                      OperatingSystem = @OperatingSystem,
                      AgentVersion = @AgentVersion,
                      RegistrationStatus = @RegistrationStatus,
                      LastSeenAtUtc = SYSUTCDATETIME()
                  WHERE AgentId = @AgentId;
                  """,
            connection);

        // The parameters are added after the SQL text is chosen, and both statements use the same
        // names, so one set serves the insert and the update alike.
        command.Parameters.Add("@AgentId", SqlDbType.UniqueIdentifier).Value = request.AgentId;
        // AgentName, MachineName and MachineFingerprint are required, because Trim is called on
        // them; " PC-01 " is stored as "PC-01".
        command.Parameters.Add("@AgentName", SqlDbType.NVarChar, 200).Value = request.AgentName.Trim();
        command.Parameters.Add("@MachineName", SqlDbType.NVarChar, 200).Value = request.MachineName.Trim();
        command.Parameters.Add("@MachineFingerprint", SqlDbType.NVarChar, 200).Value = request.MachineFingerprint.Trim();
        // Missing optional values go to the database as NULL, and unlike the required ones they
        // are not trimmed.
        command.Parameters.Add("@IpAddress", SqlDbType.NVarChar, 100).Value = (object?)request.IpAddress ?? DBNull.Value;
        command.Parameters.Add("@WindowsUser", SqlDbType.NVarChar, 200).Value = (object?)request.WindowsUser ?? DBNull.Value;
        command.Parameters.Add("@OperatingSystem", SqlDbType.NVarChar, 200).Value = (object?)request.OperatingSystem ?? DBNull.Value;
        command.Parameters.Add("@AgentVersion", SqlDbType.NVarChar, 50).Value = (object?)request.AgentVersion ?? DBNull.Value;
        // Both the insert and the update write Accepted, so an active agent that registers again
        // gets Accepted whatever status its row held.
        command.Parameters.Add("@RegistrationStatus", SqlDbType.NVarChar, 30).Value = AcceptedStatus;

        await command.ExecuteNonQueryAsync(cancellationToken);

        return new AgentRegistrationResult
        {
            IsAccepted = true,
            AgentId = request.AgentId,
            RegistrationStatus = AcceptedStatus,
            Message = "The Agent was registered successfully."
        };
    }

    /// <summary>
    /// Returns false when the agent is unknown, retired or not accepted.
    /// </summary>
    public async Task<bool> UpdateHeartbeatAsync(Guid agentId, CancellationToken cancellationToken = default)
    {
        await using var connection = _connectionFactory.CreateConnection();

        await connection.OpenAsync(cancellationToken);

        await using var command = new SqlCommand(
            """
            UPDATE dbo.Agents
            SET
                LastSeenAtUtc = SYSUTCDATETIME()
            WHERE AgentId = @AgentId
            AND IsActive = 1
            AND RegistrationStatus = 'Accepted';
            """,
            connection);

        command.Parameters.Add("@AgentId", SqlDbType.UniqueIdentifier).Value = agentId;

        // One affected row means the agent is known, active and accepted. Zero covers an unknown
        // id as well as a retired one, so callers cannot tell these apart.
        return await command.ExecuteNonQueryAsync(cancellationToken) > 0;
    }

    /// <summary>
    /// Every registered agent, retired ones included, ordered by name.
    /// </summary>
    public async Task<List<AgentResponse>> GetAgentsAsync(CancellationToken cancellationToken = default)
    {
        var agents = new List<AgentResponse>();

        await using var connection = _connectionFactory.CreateConnection();

        await connection.OpenAsync(cancellationToken);

        await using var command = new SqlCommand(
            """
            SELECT
                AgentId,
                AgentName,
                MachineName,
                IpAddress,
                WindowsUser,
                OperatingSystem,
                AgentVersion,
                RegistrationStatus,
                IsActive,
                RegisteredAtUtc,
                LastSeenAtUtc,
                RetiredAtUtc,
                RetiredReason
            FROM dbo.Agents
            ORDER BY AgentName;
            """,
            connection);

        // Values are read by ordinal, so the column order in the SELECT must match the indexes
        // used below.
        await using var reader = await command.ExecuteReaderAsync(cancellationToken);

        while (await reader.ReadAsync(cancellationToken))
        {
            // Nullable columns are checked with IsDBNull first; AgentName, MachineName,
            // RegistrationStatus, IsActive and RegisteredAtUtc are read directly and expect
            // values.
            agents.Add(new AgentResponse
            {
                AgentId = reader.GetGuid(0),
                AgentName = reader.GetString(1),
                MachineName = reader.GetString(2),
                IpAddress = reader.IsDBNull(3) ? null : reader.GetString(3),
                WindowsUser = reader.IsDBNull(4) ? null : reader.GetString(4),
                OperatingSystem = reader.IsDBNull(5) ? null : reader.GetString(5),
                AgentVersion = reader.IsDBNull(6) ? null : reader.GetString(6),
                RegistrationStatus = reader.GetString(7),
                IsActive = reader.GetBoolean(8),
                RegisteredAtUtc = reader.GetDateTime(9),
                LastSeenAtUtc = reader.IsDBNull(10) ? null : reader.GetDateTime(10),
                RetiredAtUtc = reader.IsDBNull(11) ? null : reader.GetDateTime(11),
                RetiredReason = reader.IsDBNull(12) ? null : reader.GetString(12)
            });
        }

        // An empty table gives an empty list, not null.
        return agents;
    }

    /// <summary>
    /// Returns false when no active agent has that id, including one already retired.
    /// </summary>
    public async Task<bool> RetireAgentAsync(Guid agentId, string? reason, CancellationToken cancellationToken = default)
    {
        await using var connection = _connectionFactory.CreateConnection();

        await connection.OpenAsync(cancellationToken);

        await using var command = new SqlCommand(
            """
            UPDATE dbo.Agents
            SET
                IsActive = 0,
                RegistrationStatus = 'Retired',
                RetiredAtUtc = SYSUTCDATETIME(),
                RetiredReason = @RetiredReason
            WHERE AgentId = @AgentId
            AND IsActive = 1;
            """,
            connection);

        command.Parameters.Add("@AgentId", SqlDbType.UniqueIdentifier).Value = agentId;
        // Blank or whitespace reasons become NULL, so "  " is stored as NULL and " moved " as
        // "moved".
        command.Parameters.Add("@RetiredReason", SqlDbType.NVarChar, 500).Value =
            string.IsNullOrWhiteSpace(reason) ? DBNull.Value : reason.Trim();

        // IsActive = 1 in the WHERE clause makes a second retirement affect no rows, so the first
        // RetiredAtUtc and reason are kept and false is returned.
        return await command.ExecuteNonQueryAsync(cancellationToken) > 0;
    }

    /// <summary>
    /// Uses the same conditions as the heartbeat update but only reads, so LastSeenAtUtc is not
    /// touched.
    /// </summary>
    public async Task<bool> IsAgentAcceptedAsync(Guid agentId, CancellationToken cancellationToken = default)
    {
        await using var connection = _connectionFactory.CreateConnection();

        await connection.OpenAsync(cancellationToken);

        await using var command = new SqlCommand(
            """
            SELECT COUNT(1)
            FROM dbo.Agents
            WHERE AgentId = @AgentId
            AND IsActive = 1
            AND RegistrationStatus = 'Accepted';
            """,
            connection);

        command.Parameters.Add("@AgentId", SqlDbType.UniqueIdentifier).Value = agentId;

        // COUNT(1) returns a row even when nothing matches, so the scalar is 0 rather than null.
        return Convert.ToInt32(await command.ExecuteScalarAsync(cancellationToken)) > 0;
    }
}

/// <summary>
/// Returned by RegisterOrUpdateAsync, where IsAccepted is false only for a retired agent, with
/// RegistrationStatus "Retired" and a message the caller can pass on.
/// </summary>
public class AgentRegistrationResult
{
    public bool IsAccepted { get; set; }

    public Guid AgentId { get; set; }

    /// <summary>
    /// Set only to AcceptedStatus or "Retired" by the code shown.
    /// </summary>
    public string RegistrationStatus { get; set; } = string.Empty;

    public string Message { get; set; } = string.Empty;
}
