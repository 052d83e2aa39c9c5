/*
 * Builds the admin dashboard in one database round trip. GetDashboardAsync normalizes the sort
 * key, direction and paging, runs one batch of five queries, and reads the result sets strictly in
 * order into a DashboardResponse. MachineSortColumns is the only source of the ORDER BY column
 * text spliced into the SQL; every other input is passed as a parameter. The machine table pairs
 * each agent with at most one scan job, the one created most recently, so the plain agent count
 * also serves as the machine table's total row count.
 */
using GalroZo.Server.Database;
using GalroZo.Shared.Models;
using Microsoft.Data.SqlClient;
using System.Data;

namespace GalroZo.Server.Repositories;

/// <summary>
/// Reads the dashboard's figures from the agents, scan jobs, scanned files and findings tables.
/// </summary>
public class DashboardRepository
{
    /// <summary>
    /// The machine table's sort keys, as the admin sends them, mapped to the query's columns. The
    /// key goes into ORDER BY only through this map, so no request text reaches the SQL.
    /// </summary>
    private static readonly Dictionary<string, string> MachineSortColumns = new(StringComparer.OrdinalIgnoreCase)
    {
        ["machine"] = "MachineName",
        ["status"] = "Status",
        ["scanned"] = "Scanned",
        ["pii"] = "PiiFindings",
        ["unprocessed"] = "Unprocessed",
        ["notscanned"] = "NotScanned",
        ["lastscan"] = "LastScanOnUtc"
    };

    private readonly SqlConnectionFactory _connectionFactory;

    public DashboardRepository(SqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
    }

    /// <summary>
    /// An unknown sort key falls back to "pii" and any direction other than "asc" to "desc"; the
    /// response echoes what was applied. Each machine row shows the agent's latest scan job, or
    /// zeros and an empty status when it has none.
    /// </summary>
    public async Task<DashboardResponse> GetDashboardAsync(
        int machinePage,
        int machinePageSize,
        string machineSort,
        string machineSortDirection,
        CancellationToken cancellationToken = default)
    {
        // A null key is looked up as an empty string, which is not in the map, so it falls back to
        // "pii". A known key is lowercased so the echoed value is canonical: "LastScan" becomes
        // "lastscan". The map ignores case either way, so the later MachineSortColumns[sort]
        // lookup always finds this value.
        var sort = MachineSortColumns.ContainsKey(machineSort ?? string.Empty) ? machineSort!.ToLowerInvariant() : "pii";
        // Only "asc", in any letter case, keeps ascending; null, "ASC " with a trailing space, or
        // anything else becomes "desc". The value is spliced into the SQL text, so it must stay
        // one of these two literals.
        var direction = string.Equals(machineSortDirection, "asc", StringComparison.OrdinalIgnoreCase) ? "asc" : "desc";

        // Page and size are clamped to at least 1. Page 0 becomes 1, so the offset below is never
        // negative, and size 0 becomes 1, so the page-count division below never divides by zero.
        var dashboard = new DashboardResponse
        {
            MachinePage = Math.Max(1, machinePage),
            MachinePageSize = Math.Max(1, machinePageSize),
            MachineSort = sort,
            MachineSortDirection = direction
        };

        await using var connection = _connectionFactory.CreateConnection();

        await connection.OpenAsync(cancellationToken);

        // Five result sets: the totals, the running scans, the findings by name, the machine
        // count and one page of machines.
        await using var command = new SqlCommand(
            """
            SELECT
                (SELECT COUNT(1) FROM dbo.Agents) AS TotalAgents,
                (SELECT COUNT(1) FROM dbo.Agents WHERE IsActive = 1) AS ActiveAgents,
                (SELECT COUNT(1) FROM dbo.DiscoveryScanJob) AS TotalScans,
                (SELECT COUNT(1) FROM dbo.DiscoveryScanJob WHERE Status = 'Running') AS RunningScans,
                (SELECT COUNT(1) FROM dbo.DiscoveryPiiFinding) AS TotalFindings,
                (SELECT COUNT(1) FROM dbo.DiscoveryPiiFinding WHERE UPPER(RiskLevel) = 'HIGH') AS HighRiskFindings,
                (SELECT COUNT(1) FROM dbo.DiscoveryPiiFinding WHERE UPPER(RiskLevel) = 'MEDIUM') AS MediumRiskFindings,
                (SELECT COUNT(1) FROM dbo.DiscoveryPiiFinding WHERE UPPER(RiskLevel) = 'LOW') AS LowRiskFindings,
                (SELECT COUNT(1) FROM dbo.DiscoveryScannedFile) AS FilesScanned,
                (SELECT COUNT(1) FROM dbo.DiscoveryScannedFile WHERE FindingsCount > 0) AS SensitiveFiles,
                (SELECT COUNT(1) FROM dbo.DiscoveryScannedFile WHERE ProcessingStatus = 'Completed') AS CompletedFiles,
                (SELECT COUNT(1) FROM dbo.DiscoveryScannedFile WHERE ProcessingStatus IN ('Failed', 'TimedOut')) AS UnprocessedFiles;

            SELECT
                ScanJobId,
                AgentId,
                AgentName,
                MachineName,
                ScanPath,
                StartedOnUtc,
                TotalFilesFound,
                FilesProcessed,
                FilesWithPii,
                FindingsCount,
                ErrorCount,
                LastUpdatedOnUtc
            FROM dbo.DiscoveryScanJob
            WHERE Status = 'Running'
            ORDER BY StartedOnUtc DESC;

            SELECT
                DisplayName,
                COUNT(1) AS FindingCount
            FROM dbo.DiscoveryPiiFinding
            GROUP BY DisplayName
            ORDER BY COUNT(1) DESC, DisplayName;

            SELECT COUNT(1)
            FROM dbo.Agents;

            WITH MachineActivity AS
            (
                SELECT
                    A.AgentId,
                    A.MachineName,
                    ISNULL(J.FilesProcessed, 0) AS Scanned,
                    ISNULL(J.FindingsCount, 0) AS PiiFindings,
                    ISNULL(J.ErrorCount, 0) AS Unprocessed,
                    CASE
                        WHEN J.TotalFilesFound > J.FilesProcessed
                            THEN J.TotalFilesFound - J.FilesProcessed
                        ELSE 0
                    END AS NotScanned,
                    ISNULL(J.Status, '') AS Status,
                    J.StartedOnUtc AS LastScanOnUtc
                FROM dbo.Agents AS A
                LEFT JOIN dbo.DiscoveryScanJob AS J
                    ON J.ScanJobId =
                    (
                        SELECT TOP (1)
                            L.ScanJobId
                        FROM dbo.DiscoveryScanJob AS L
                        WHERE L.AgentId = A.AgentId
                        ORDER BY L.CreatedOnUtc DESC
                    )
            )
            SELECT
                AgentId,
                MachineName,
                Scanned,
                PiiFindings,
                Unprocessed,
                NotScanned,
                Status,
                LastScanOnUtc
            FROM MachineActivity
            ORDER BY
            """ + $" {MachineSortColumns[sort]} {direction}, MachineName, AgentId" +
            """

            OFFSET @Offset ROWS
            FETCH NEXT @PageSize ROWS ONLY;
            """,
            connection);

        // Rows to skip before the requested page: page 3 with size 25 gives (3 - 1) * 25 = 50.
        command.Parameters.Add("@Offset", SqlDbType.Int).Value = (dashboard.MachinePage - 1) * dashboard.MachinePageSize;
        command.Parameters.Add("@PageSize", SqlDbType.Int).Value = dashboard.MachinePageSize;

        await using var reader = await command.ExecuteReaderAsync(cancellationToken);

        // The totals set selects only scalar subqueries, so it always holds exactly one row and is
        // read without checking the result. Each count covers a whole table and is not limited to
        // the requested page.
        await reader.ReadAsync(cancellationToken);
        dashboard.TotalAgents = Convert.ToInt32(reader["TotalAgents"]);
        dashboard.ActiveAgents = Convert.ToInt32(reader["ActiveAgents"]);
        dashboard.TotalScans = Convert.ToInt32(reader["TotalScans"]);
        dashboard.RunningScans = Convert.ToInt32(reader["RunningScans"]);
        dashboard.TotalFindings = Convert.ToInt32(reader["TotalFindings"]);
        dashboard.HighRiskFindings = Convert.ToInt32(reader["HighRiskFindings"]);
        dashboard.MediumRiskFindings = Convert.ToInt32(reader["MediumRiskFindings"]);
        dashboard.LowRiskFindings = Convert.ToInt32(reader["LowRiskFindings"]);
        dashboard.FilesScanned = Convert.ToInt32(reader["FilesScanned"]);
        dashboard.SensitiveFiles = Convert.ToInt32(reader["SensitiveFiles"]);
        dashboard.CompletedFiles = Convert.ToInt32(reader["CompletedFiles"]);
        dashboard.UnprocessedFiles = Convert.ToInt32(reader["UnprocessedFiles"]);

        // Result sets arrive in batch order and must be walked with NextResultAsync in that same
        // order. Dropping one call would read the next query's rows using this query's column
        // positions.
        await reader.NextResultAsync(cancellationToken);
        while (await reader.ReadAsync(cancellationToken))
        {
            // Ordinals follow the SELECT list of the running-scans query, so adding or reordering
            // columns there means updating these indexes. Only StartedOnUtc is checked for NULL.
            dashboard.ActiveScans.Add(new ActiveScanDashboardItem
            {
                ScanJobId = reader.GetGuid(0),
                AgentId = reader.GetGuid(1),
                AgentName = reader.GetString(2),
                MachineName = reader.GetString(3),
                ScanPath = reader.GetString(4),
                StartedOnUtc = reader.IsDBNull(5) ? null : reader.GetDateTime(5),
                TotalFilesFound = reader.GetInt64(6),
                FilesProcessed = reader.GetInt64(7),
                FilesWithPii = reader.GetInt64(8),
                FindingsCount = reader.GetInt64(9),
                ErrorCount = reader.GetInt64(10),
                LastUpdatedOnUtc = reader.GetDateTime(11)
            });
        }

        // Findings are grouped by display name, with the largest count first and names in
        // alphabetical order on ties.
        await reader.NextResultAsync(cancellationToken);
        while (await reader.ReadAsync(cancellationToken))
        {
            dashboard.SensitiveInformation.Add(new SensitiveInformationDashboardItem
            {
                DisplayName = reader.GetString(0),
                FindingCount = Convert.ToInt32(reader[1])
            });
        }

        // This is a single count of all agents. It equals the number of machine rows because the
        // machine query left-joins each agent to at most one job.
        await reader.NextResultAsync(cancellationToken);
        await reader.ReadAsync(cancellationToken);
        dashboard.MachineTotalCount = Convert.ToInt32(reader[0]);
        // Ceiling division: 51 machines at 25 per page gives (51 + 24) / 25 = 3 pages, and no
        // agents gives 0 pages.
        dashboard.MachineTotalPages = (dashboard.MachineTotalCount + dashboard.MachinePageSize - 1) / dashboard.MachinePageSize;

        // Machine rows come sorted by the chosen column and direction, then by machine name and
        // agent id, so equal values keep a stable order across pages. An agent with no job has
        // NULL file totals, so the NotScanned CASE falls to 0. A job with 120 files found and 100
        // processed gives 20.
        await reader.NextResultAsync(cancellationToken);
        while (await reader.ReadAsync(cancellationToken))
        {
            // Counts go through Convert.ToInt64 so the column's SQL integer type need not match
            // exactly. Status is an empty string and LastScanOnUtc is null for an agent that has
            // never scanned.
            dashboard.MachineScanActivity.Add(new MachineScanActivityDashboardItem
            {
                AgentId = reader.GetGuid(0),
                MachineName = reader.GetString(1),
                Scanned = Convert.ToInt64(reader[2]),
                PiiFindings = Convert.ToInt64(reader[3]),
                Unprocessed = Convert.ToInt64(reader[4]),
                NotScanned = Convert.ToInt64(reader[5]),
                Status = reader.GetString(6),
                LastScanOnUtc = reader.IsDBNull(7) ? null : reader.GetDateTime(7)
            });
        }

        return dashboard;
    }
}
