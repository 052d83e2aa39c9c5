/*
 * Writes and reads the agents' shared-folder reports as a three-level tree: scan, shares, and
 * per-principal permissions. SaveReportAsync inserts the tree top-down inside one transaction,
 * generating each parent id in code so child rows can reference it without reading it back.
 * GetAgentSummaryPageAsync pages all agents with figures taken from their reports.
 * GetLatestScanAsync rebuilds one report's tree from three result sets, read in order, and
 * attaches permissions to shares by id.
 */
using GalroZo.Server.Database;
using GalroZo.Shared.Models;
using Microsoft.Data.SqlClient;
using System.Data;

namespace GalroZo.Server.Repositories;

/// <summary>
/// Stores the agents' shared-access reports: one dbo.SharedAccessScan row per report, its shares
/// in dbo.SharedAccessShare and their permissions in dbo.SharedAccessEffectivePermission.
/// </summary>
public class SharedAccessRepository
{
    private readonly SqlConnectionFactory _connectionFactory;

    public SharedAccessRepository(SqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
    }

    /// <summary>
    /// Saves the report, its shares and their permissions in one transaction, so that a failure
    /// leaves no partial report. Ids are generated here.
    /// </summary>
    public async Task SaveReportAsync(SharedAccessReportRequest request, CancellationToken cancellationToken = default)
    {
        await using var connection = _connectionFactory.CreateConnection();

        await connection.OpenAsync(cancellationToken);

        // The cast gives the SqlTransaction type that SqlCommand's constructor accepts. Every
        // command below is given this transaction, as SqlClient requires for commands on a
        // connection with an open local transaction.
        await using var transaction = (SqlTransaction)await connection.BeginTransactionAsync(cancellationToken);

        try
        {
            // The id is generated in code, rather than by NEWID(), because each share row below
            // needs this value as its parent key.
            var scanId = Guid.NewGuid();

            await using (var scanCommand = new SqlCommand(
                """
                INSERT INTO dbo.SharedAccessScan
                (
                    SharedAccessScanId,
                    AgentId,
                    MachineName,
                    ScannedAtUtc,
                    ReceivedAtUtc
                )
                VALUES
                (
                    @SharedAccessScanId,
                    @AgentId,
                    @MachineName,
                    @ScannedAtUtc,
                    SYSUTCDATETIME()
                );
                """,
                connection,
                transaction))
            {
                scanCommand.Parameters.Add("@SharedAccessScanId", SqlDbType.UniqueIdentifier).Value = scanId;
                scanCommand.Parameters.Add("@AgentId", SqlDbType.UniqueIdentifier).Value = request.AgentId;
                scanCommand.Parameters.Add("@MachineName", SqlDbType.NVarChar, 200).Value = request.MachineName;
                // This stores the agent's own scan time. The receive time comes from the server
                // clock via SYSUTCDATETIME(), and the read methods order by that receive time to
                // find the latest report.
                scanCommand.Parameters.Add("@ScannedAtUtc", SqlDbType.DateTime2).Value = request.ScannedAtUtc;

                await scanCommand.ExecuteNonQueryAsync(cancellationToken);
            }

            // An empty Shares list still commits the scan row alone, which later reads show as a
            // report with zero shares.
            foreach (var share in request.Shares)
            {
                // A fresh id is made for each share and kept in code so each of this share's
                // permission rows can point at it.
                var shareId = Guid.NewGuid();

                await using (var shareCommand = new SqlCommand(
                    """
                    INSERT INTO dbo.SharedAccessShare
                    (
                        SharedAccessShareId,
                        SharedAccessScanId,
                        ShareName,
                        LocalPath,
                        UncPath
                    )
                    VALUES
                    (
                        @SharedAccessShareId,
                        @SharedAccessScanId,
                        @ShareName,
                        @LocalPath,
                        @UncPath
                    );
                    """,
                    connection,
                    transaction))
                {
                    shareCommand.Parameters.Add("@SharedAccessShareId", SqlDbType.UniqueIdentifier).Value = shareId;
                    shareCommand.Parameters.Add("@SharedAccessScanId", SqlDbType.UniqueIdentifier).Value = scanId;
                    shareCommand.Parameters.Add("@ShareName", SqlDbType.NVarChar, 260).Value = share.ShareName;
                    shareCommand.Parameters.Add("@LocalPath", SqlDbType.NVarChar, 2000).Value = share.LocalPath;
                    shareCommand.Parameters.Add("@UncPath", SqlDbType.NVarChar, 2000).Value = share.UncPath;

                    await shareCommand.ExecuteNonQueryAsync(cancellationToken);
                }

                // Each permission row gets its own insert command in the same transaction.
                // Permission ids come from NEWID() because no other row refers to them.
                foreach (var permission in share.EffectivePermissions)
                {
                    // Declared with await using inside the loop, so each command is disposed at
                    // the end of its own iteration.
                    await using var permissionCommand = new SqlCommand(
                        """
                        INSERT INTO dbo.SharedAccessEffectivePermission
                        (
                            SharedAccessEffectivePermissionId,
                            SharedAccessShareId,
                            PrincipalName,
                            PrincipalSid,
                            PrincipalType,
                            SharePermission,
                            NtfsPermission,
                            EffectiveAccess,
                            HasShareDeny,
                            HasNtfsDeny
                        )
                        VALUES
                        (
                            NEWID(),
                            @SharedAccessShareId,
                            @PrincipalName,
                            @PrincipalSid,
                            @PrincipalType,
                            @SharePermission,
                            @NtfsPermission,
                            @EffectiveAccess,
                            @HasShareDeny,
                            @HasNtfsDeny
                        );
                        """,
                        connection,
                        transaction);

                    permissionCommand.Parameters.Add("@SharedAccessShareId", SqlDbType.UniqueIdentifier).Value = shareId;
                    permissionCommand.Parameters.Add("@PrincipalName", SqlDbType.NVarChar, 256).Value = permission.PrincipalName;
                    permissionCommand.Parameters.Add("@PrincipalSid", SqlDbType.NVarChar, 200).Value = permission.PrincipalSid;
                    permissionCommand.Parameters.Add("@PrincipalType", SqlDbType.NVarChar, 50).Value = permission.PrincipalType;
                    permissionCommand.Parameters.Add("@SharePermission", SqlDbType.NVarChar, 100).Value = permission.SharePermission;
                    permissionCommand.Parameters.Add("@NtfsPermission", SqlDbType.NVarChar, 200).Value = permission.NtfsPermission;
                    permissionCommand.Parameters.Add("@EffectiveAccess", SqlDbType.NVarChar, 200).Value = permission.EffectiveAccess;
                    // The booleans are stored in bit columns as 1 or 0.
                    permissionCommand.Parameters.Add("@HasShareDeny", SqlDbType.Bit).Value = permission.HasShareDeny;
                    permissionCommand.Parameters.Add("@HasNtfsDeny", SqlDbType.Bit).Value = permission.HasNtfsDeny;

                    await permissionCommand.ExecuteNonQueryAsync(cancellationToken);
                }
            }

            // Commits the whole tree at once. If any insert above throws, the catch rolls
            // everything back instead.
            await transaction.CommitAsync(cancellationToken);
        }
        catch
        {
            // Rolls back every row inserted so far, then rethrows the original exception with its
            // stack intact, so callers still see the failure.
            await transaction.RollbackAsync(cancellationToken);

            throw;
        }
    }

    /// <summary>
    /// One row per registered agent, ordered by name, with its discovery flag (off when never
    /// set) and the share count and time of its latest report. The search matches agent or machine
    /// names.
    /// </summary>
    public async Task<PagedResult<SharedAccessAgentSummary>> GetAgentSummaryPageAsync(
        int pageNumber,
        int pageSize,
        string? search,
        CancellationToken cancellationToken = default)
    {
        // The page number and size are echoed back exactly as given, without clamping.
        var result = new PagedResult<SharedAccessAgentSummary>
        {
            PageNumber = pageNumber,
            PageSize = pageSize
        };

        await using var connection = _connectionFactory.CreateConnection();

        await connection.OpenAsync(cancellationToken);

        await using var command = new SqlCommand(
            """
            SELECT COUNT(1)
            FROM dbo.Agents AS A
            WHERE
            (
                @Search IS NULL
                OR A.AgentName LIKE '%' + @Search + '%'
                OR A.MachineName LIKE '%' + @Search + '%'
            );

            SELECT
                A.AgentId,
                A.AgentName,
                A.MachineName,
                ISNULL(C.IsEnabled, 0) AS IsEnabled,
                (
                    SELECT COUNT(1)
                    FROM dbo.SharedAccessShare AS S
                    WHERE S.SharedAccessScanId =
                    (
                        SELECT TOP (1)
                            L.SharedAccessScanId
                        FROM dbo.SharedAccessScan AS L
                        WHERE L.AgentId = A.AgentId
                        ORDER BY L.ReceivedAtUtc DESC
                    )
                ) AS SharedFolderCount,
                (
                    SELECT MAX(L.ScannedAtUtc)
                    FROM dbo.SharedAccessScan AS L
                    WHERE L.AgentId = A.AgentId
                ) AS LastDiscoveryOn
            FROM dbo.Agents AS A
            LEFT JOIN dbo.SharedAccessConfiguration AS C
                ON C.AgentId = A.AgentId
            WHERE
            (
                @Search IS NULL
                OR A.AgentName LIKE '%' + @Search + '%'
                OR A.MachineName LIKE '%' + @Search + '%'
            )
            ORDER BY A.AgentName, A.AgentId
            OFFSET @Offset ROWS
            FETCH NEXT @PageSize ROWS ONLY;
            """,
            connection);

        // A blank or whitespace-only search becomes NULL, which makes the "@Search IS NULL" branch
        // true for every agent. Otherwise the trimmed text is wrapped in % wildcards, so "  web "
        // matches any agent or machine name containing "web".
        command.Parameters.Add("@Search", SqlDbType.NVarChar, 200).Value =
            string.IsNullOrWhiteSpace(search) ? DBNull.Value : search.Trim();
        // Rows to skip: page 2 with size 20 gives (2 - 1) * 20 = 20, so rows 21 to 40 are
        // returned.
        command.Parameters.Add("@Offset", SqlDbType.Int).Value = (pageNumber - 1) * pageSize;
        command.Parameters.Add("@PageSize", SqlDbType.Int).Value = pageSize;

        await using var reader = await command.ExecuteReaderAsync(cancellationToken);

        // The count result set comes first and uses the same search filter as the page query.
        // TotalRecords therefore counts all matching agents, not just this page's rows.
        await reader.ReadAsync(cancellationToken);
        result.TotalRecords = Convert.ToInt32(reader[0]);

        await reader.NextResultAsync(cancellationToken);
        // Each row's share count is for the report with the newest ReceivedAtUtc, while
        // LastDiscoveryOn is the largest ScannedAtUtc over all of the agent's reports. The two can
        // come from different reports when scan-time order differs from arrival order. An agent
        // with no reports gets 0 shares and a null date, and one with no configuration row shows
        // IsEnabled as false.
        while (await reader.ReadAsync(cancellationToken))
        {
            result.Items.Add(new SharedAccessAgentSummary
            {
                AgentId = reader.GetGuid(0),
                AgentName = reader.GetString(1),
                MachineName = reader.GetString(2),
                IsEnabled = Convert.ToBoolean(reader[3]),
                SharedFolderCount = Convert.ToInt32(reader[4]),
                LastDiscoveryOn = reader.IsDBNull(5) ? null : reader.GetDateTime(5)
            });
        }

        return result;
    }

    /// <summary>
    /// The agent's most recently received report with its shares and their permissions, or null
    /// when it has sent none.
    /// </summary>
    public async Task<SharedAccessScanResponse?> GetLatestScanAsync(Guid agentId, CancellationToken cancellationToken = default)
    {
        await using var connection = _connectionFactory.CreateConnection();

        await connection.OpenAsync(cancellationToken);

        // The shares and permissions are read for the same latest scan as the first result set.
        await using var command = new SqlCommand(
            """
            SELECT TOP (1)
                SharedAccessScanId,
                AgentId,
                MachineName,
                ScannedAtUtc,
                ReceivedAtUtc
            FROM dbo.SharedAccessScan
            WHERE AgentId = @AgentId
            ORDER BY ReceivedAtUtc DESC;

            SELECT
                S.SharedAccessShareId,
                S.ShareName,
                S.LocalPath,
                S.UncPath
            FROM dbo.SharedAccessShare AS S
            WHERE S.SharedAccessScanId =
            (
                SELECT TOP (1)
                    L.SharedAccessScanId
                FROM dbo.SharedAccessScan AS L
                WHERE L.AgentId = @AgentId
                ORDER BY L.ReceivedAtUtc DESC
            )
            ORDER BY S.ShareName;

            SELECT
                P.SharedAccessEffectivePermissionId,
                P.SharedAccessShareId,
                P.PrincipalName,
                P.PrincipalSid,
                P.PrincipalType,
                P.SharePermission,
                P.NtfsPermission,
                P.EffectiveAccess,
                P.HasShareDeny,
                P.HasNtfsDeny
            FROM dbo.SharedAccessEffectivePermission AS P
            INNER JOIN dbo.SharedAccessShare AS S
                ON S.SharedAccessShareId = P.SharedAccessShareId
            WHERE S.SharedAccessScanId =
            (
                SELECT TOP (1)
                    L.SharedAccessScanId
                FROM dbo.SharedAccessScan AS L
                WHERE L.AgentId = @AgentId
                ORDER BY L.ReceivedAtUtc DESC
            )
            ORDER BY P.PrincipalName;
            """,
            connection);

        command.Parameters.Add("@AgentId", SqlDbType.UniqueIdentifier).Value = agentId;

        await using var reader = await command.ExecuteReaderAsync(cancellationToken);

        // No row means the agent has never sent a report. Returning here disposes the reader with
        // the two later result sets unread.
        if (!await reader.ReadAsync(cancellationToken))
        {
            return null;
        }

        var scan = new SharedAccessScanResponse
        {
            SharedAccessScanId = reader.GetGuid(0),
            AgentId = reader.GetGuid(1),
            MachineName = reader.GetString(2),
            ScannedAtUtc = reader.GetDateTime(3),
            ReceivedAtUtc = reader.GetDateTime(4)
        };

        // The shares belong to the scan picked by the same newest-ReceivedAtUtc subquery as the
        // first set, sorted by share name.
        await reader.NextResultAsync(cancellationToken);
        while (await reader.ReadAsync(cancellationToken))
        {
            scan.Shares.Add(new SharedAccessShareResponse
            {
                SharedAccessShareId = reader.GetGuid(0),
                ShareName = reader.GetString(1),
                LocalPath = reader.GetString(2),
                UncPath = reader.GetString(3)
            });
        }

        // Indexes the shares just read by id. Permission rows arrive ordered by principal name
        // across all shares, so this lets each one be attached to its own share with a single
        // lookup.
        var sharesById = scan.Shares.ToDictionary(share => share.SharedAccessShareId);

        await reader.NextResultAsync(cancellationToken);
        while (await reader.ReadAsync(cancellationToken))
        {
            // Column 1 is the share id. The permission query filters by the same latest-scan
            // subquery as the share query, so its share ids match the keys added above. Appending
            // in reading order leaves each share's permissions sorted by principal name.
            sharesById[reader.GetGuid(1)].EffectivePermissions.Add(new SharedAccessEffectivePermissionResponse
            {
                SharedAccessEffectivePermissionId = reader.GetGuid(0),
                PrincipalName = reader.GetString(2),
                PrincipalSid = reader.GetString(3),
                PrincipalType = reader.GetString(4),
                SharePermission = reader.GetString(5),
                NtfsPermission = reader.GetString(6),
                EffectiveAccess = reader.GetString(7),
                HasShareDeny = reader.GetBoolean(8),
                HasNtfsDeny = reader.GetBoolean(9)
            });
        }

        // Returns the assembled tree: the scan, its shares ordered by name, and each share's
        // permissions ordered by principal.
        return scan;
    }
}
