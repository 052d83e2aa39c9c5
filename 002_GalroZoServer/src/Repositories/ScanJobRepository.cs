/*
 * Records scan jobs in dbo.DiscoveryScanJob and reads them back as paged lists and as per-agent
 * and per-month summaries. A job goes through three writes. CreateScanJobAsync inserts it as
 * "Running", UpdateScanProgressAsync overwrites its counters only while it is still "Running", and
 * CompleteScanJobAsync sets the final status, completion time and counters. Each read method runs
 * a count query for TotalRecords, then a page query with OFFSET/FETCH on the same connection, and
 * fills a PagedResult from both. Each method opens and disposes its own connection from the
 * injected factory, so nothing is kept between calls.
 */
using Microsoft.Data.SqlClient;

using GalroZo.Server.Controllers;
using GalroZo.Server.Database;
using GalroZo.Shared.Models;

namespace GalroZo.Server.Repositories;

/// <summary>
/// Holds no state but the injected factory. Each public method builds, opens and disposes its own
/// connection and commands.
/// </summary>
public class ScanJobRepository
{
    /// <summary>
    /// Supplies a connection per call. Each method opens it itself with OpenAsync before running
    /// any command.
    /// </summary>
    private readonly SqlConnectionFactory _connectionFactory;

    public ScanJobRepository(SqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
    }

    /// <summary>
    /// Inserts a new job row with status "Running" and returns its id. The id is generated here
    /// with Guid.NewGuid, so the inserted row never has to be read back. The returned value is the
    /// key that UpdateScanProgressAsync and CompleteScanJobAsync match on in their WHERE clauses.
    /// </summary>
    public async Task<Guid> CreateScanJobAsync(
        Guid agentId,
        string agentName,
        string machineName,
        string scanPath,
        CancellationToken cancellationToken = default)
    {
        var scanJobId = Guid.NewGuid();

        // The await using disposes the connection when the method returns or throws, including on
        // cancellation.
        await using var connection = _connectionFactory.CreateConnection();
        await connection.OpenAsync(cancellationToken);

        // Each of the three timestamps takes SYSUTCDATETIME(), converts it from UTC to India
        // Standard Time with AT TIME ZONE, and casts the resulting DATETIMEOFFSET to DATETIME2.
        // The cast keeps the India wall-clock time and drops the offset. The counter columns are
        // not listed, so they take whatever the table defines for them.
        const string sql = """
        INSERT INTO dbo.DiscoveryScanJob
        (
            ScanJobId,
            AgentId,
            AgentName,
            MachineName,
            ScanPath,
            Status,
            StartedOnUtc,
            CreatedOnUtc,
            LastUpdatedOnUtc
        )
        VALUES
        (
            @ScanJobId,
            @AgentId,
            @AgentName,
            @MachineName,
            @ScanPath,
            @Status,
            CAST(
                SYSUTCDATETIME() AT TIME ZONE 'UTC'
                AT TIME ZONE 'India Standard Time'
                AS DATETIME2
            ),
            CAST(
                SYSUTCDATETIME() AT TIME ZONE 'UTC'
                AT TIME ZONE 'India Standard Time'
                AS DATETIME2
            ),
            CAST(
                SYSUTCDATETIME() AT TIME ZONE 'UTC'
                AT TIME ZONE 'India Standard Time'
                AS DATETIME2
            )
        );
        """;

        await using var command = new SqlCommand(sql, connection);

        // Every value goes in as a typed parameter, never concatenated into the SQL text.
        command.Parameters.Add("@ScanJobId", System.Data.SqlDbType.UniqueIdentifier).Value = scanJobId;
        command.Parameters.Add("@AgentId", System.Data.SqlDbType.UniqueIdentifier).Value = agentId;
        // The Size argument sets the most text the client sends for an NVarChar parameter: 200
        // characters for the names, 2000 for the path and 30 for the status.
        command.Parameters.Add("@AgentName", System.Data.SqlDbType.NVarChar, 200).Value = agentName;
        command.Parameters.Add("@MachineName", System.Data.SqlDbType.NVarChar, 200).Value = machineName;
        command.Parameters.Add("@ScanPath", System.Data.SqlDbType.NVarChar, 2000).Value = scanPath;
        // "Running" is the exact value that UpdateScanProgressAsync filters on. Changing it here
        // without changing that WHERE clause stops progress updates from matching any row.
        command.Parameters.Add("@Status", System.Data.SqlDbType.NVarChar, 30).Value = "Running";

        // The affected-row count is ignored, and a failed insert surfaces only as an exception
        // from this call.
        await command.ExecuteNonQueryAsync(cancellationToken);

        // The id is returned only after the insert has completed, so a caller never holds the id
        // of a row that was not written.
        return scanJobId;
    }

    /// <summary>
    /// Overwrites the five counters of a running job with absolute totals and stamps
    /// LastUpdatedOnUtc. Once the status is anything other than "Running", the WHERE clause matches
    /// no row. A late progress call after completion therefore changes nothing and raises no error.
    /// </summary>
    public async Task UpdateScanProgressAsync(
      Guid scanJobId,
      long totalFilesFound,
      long filesProcessed,
      long filesWithPii,
      long findingsCount,
      long errorCount,
      CancellationToken cancellationToken = default)
    {
        await using var connection = _connectionFactory.CreateConnection();
        await connection.OpenAsync(cancellationToken);

        // Values are replaced outright, not added. Sending 120 processed after 100 stores 120, and
        // a later call with 90 would store 90.
        const string sql = """
        UPDATE dbo.DiscoveryScanJob
        SET
            TotalFilesFound = @TotalFilesFound,
            FilesProcessed = @FilesProcessed,
            FilesWithPii = @FilesWithPii,
            FindingsCount = @FindingsCount,
            ErrorCount = @ErrorCount,

            LastUpdatedOnUtc =
                CAST(
                    SYSUTCDATETIME() AT TIME ZONE 'UTC'
                    AT TIME ZONE 'India Standard Time'
                    AS DATETIME2
                )

        WHERE
            ScanJobId = @ScanJobId
            AND Status = 'Running';
        """;

        await using var command = new SqlCommand(sql, connection);

        // All counters are sent as BigInt to match the long arguments, so no narrowing happens on
        // the way in.
        command.Parameters.Add("@ScanJobId", System.Data.SqlDbType.UniqueIdentifier).Value = scanJobId;
        command.Parameters.Add("@TotalFilesFound", System.Data.SqlDbType.BigInt).Value = totalFilesFound;
        command.Parameters.Add("@FilesProcessed", System.Data.SqlDbType.BigInt).Value = filesProcessed;
        command.Parameters.Add("@FilesWithPii", System.Data.SqlDbType.BigInt).Value = filesWithPii;
        command.Parameters.Add("@FindingsCount", System.Data.SqlDbType.BigInt).Value = findingsCount;
        command.Parameters.Add("@ErrorCount", System.Data.SqlDbType.BigInt).Value = errorCount;

        // Zero rows affected, from an unknown id or a finished job, looks the same to the caller
        // as a successful update.
        await command.ExecuteNonQueryAsync(cancellationToken);
    }

    /// <summary>
    /// Finalizes a job in one update that sets its status, CompletedOnUtc and final counters.
    /// Unlike the progress update, the WHERE clause has no status filter, so it also rewrites a job
    /// that has already finished. Calling it twice moves CompletedOnUtc to the time of the second
    /// call. The status parameter comes after the cancellation token, so a caller passing a status
    /// other than "Completed" must also supply a token or name the argument.
    /// </summary>
    public async Task CompleteScanJobAsync(
        Guid scanJobId,
        long totalFilesFound,
        long filesProcessed,
        long filesWithPii,
        long findingsCount,
        long errorCount,
        CancellationToken cancellationToken = default,
        string status = "Completed")
    {
        await using var connection = _connectionFactory.CreateConnection();
        await connection.OpenAsync(cancellationToken);

        // CompletedOnUtc and LastUpdatedOnUtc use the same UTC-to-India-Standard-Time conversion
        // as the insert, so every timestamp on the row uses the same clock.
        const string sql = """
        UPDATE dbo.DiscoveryScanJob
        SET
            Status = @Status,

            CompletedOnUtc =
                CAST(
                    SYSUTCDATETIME() AT TIME ZONE 'UTC'
                    AT TIME ZONE 'India Standard Time'
                    AS DATETIME2
                ),

            TotalFilesFound = @TotalFilesFound,
            FilesProcessed = @FilesProcessed,
            FilesWithPii = @FilesWithPii,
            FindingsCount = @FindingsCount,
            ErrorCount = @ErrorCount,

            LastUpdatedOnUtc =
                CAST(
                    SYSUTCDATETIME() AT TIME ZONE 'UTC'
                    AT TIME ZONE 'India Standard Time'
                    AS DATETIME2
                )

        WHERE ScanJobId = @ScanJobId;
        """;

        await using var command = new SqlCommand(sql, connection);

        command.Parameters.Add("@ScanJobId", System.Data.SqlDbType.UniqueIdentifier).Value = scanJobId;
        // Whatever string is passed becomes the stored status. Any value other than "Running"
        // shuts out later calls to UpdateScanProgressAsync for this job.
        command.Parameters.Add("@Status", System.Data.SqlDbType.NVarChar, 30).Value = status;
        command.Parameters.Add("@TotalFilesFound", System.Data.SqlDbType.BigInt).Value = totalFilesFound;
        command.Parameters.Add("@FilesProcessed", System.Data.SqlDbType.BigInt).Value = filesProcessed;
        command.Parameters.Add("@FilesWithPii", System.Data.SqlDbType.BigInt).Value = filesWithPii;
        command.Parameters.Add("@FindingsCount", System.Data.SqlDbType.BigInt).Value = findingsCount;
        command.Parameters.Add("@ErrorCount", System.Data.SqlDbType.BigInt).Value = errorCount;

        // As with the progress update, an id that matches no row passes without error.
        await command.ExecuteNonQueryAsync(cancellationToken);
    }

    /// <summary>
    /// Returns one page of jobs, newest CreatedOnUtc first, optionally filtered by a substring of
    /// AgentName. Each job carries counts of built-in findings, custom findings, and files that
    /// failed or timed out. TotalRecords comes from a separate count with the same filter, so it
    /// covers all matching jobs, not just the page.
    /// </summary>
    public async Task<PagedResult<ScanJob>> GetScanJobsAsync(
    int pageNumber,
    int pageSize,
    string? agentSearch = null,
    CancellationToken cancellationToken = default)
    {
        // PageNumber and PageSize are echoed back exactly as given, without validation.
        var result = new PagedResult<ScanJob>
        {
            PageNumber = pageNumber,
            PageSize = pageSize
        };

        // The count and page commands share this one connection. They run one after the other, so
        // the count command has finished before the reader opens.
        await using var connection = _connectionFactory.CreateConnection();
        await connection.OpenAsync(cancellationToken);

        // A null or whitespace-only search reaches SQL as NULL, so the IS NULL branch returns
        // every job. A non-empty search matches anywhere in the name. Any % or _ it contains acts
        // as a LIKE wildcard.
        const string countSql = """
        SELECT COUNT(1)
        FROM dbo.DiscoveryScanJob
        WHERE
        (
            @AgentSearch IS NULL
            OR @AgentSearch = ''
            OR AgentName LIKE '%' + @AgentSearch + '%'
        );
        """;

        await using var countCommand = new SqlCommand(countSql, connection);

        // Trimming means "  abc " searches for "abc". The same expression is repeated for the page
        // query so both queries see the same filter.
        countCommand.Parameters.Add(
                "@AgentSearch",
                System.Data.SqlDbType.NVarChar,
                200)
            .Value = string.IsNullOrWhiteSpace(agentSearch)
                ? DBNull.Value
                : agentSearch.Trim();

        // COUNT returns int, so Convert.ToInt32 only unboxes the scalar here.
        result.TotalRecords =
            Convert.ToInt32(
                await countCommand.ExecuteScalarAsync(cancellationToken)
            );

        // Findings are LEFT JOINed, so a job with no findings still yields one group, whose CASE
        // expressions see a NULL IsBuiltIn and sum to 0. The counts are of finding rows, not
        // distinct files: three built-in findings in one file report 3. A finding whose
        // DetectorCatalogId matches no catalog row adds to neither count. UnprocessedFilesCount is
        // a correlated subquery rather than a join, so the number of findings per job does not
        // multiply it.
        const string sql = """
        SELECT
            J.ScanJobId,
            J.AgentId,
            J.AgentName,
            J.MachineName,
            J.ScanPath,
            J.Status,
            J.CreatedOnUtc,
            J.StartedOnUtc,
            J.CompletedOnUtc,
            J.TotalFilesFound,
            J.FilesProcessed,
            J.FilesWithPii,
            J.FindingsCount,
            J.ErrorCount,

            CAST(
                COALESCE(
                    SUM(
                        CASE
                            WHEN C.IsBuiltIn = 1
                            THEN 1
                            ELSE 0
                        END
                    ),
                    0
                )
                AS BIGINT
            ) AS BuiltInFindingsCount,

            CAST(
                COALESCE(
                    SUM(
                        CASE
                            WHEN C.IsBuiltIn = 0
                            THEN 1
                            ELSE 0
                        END
                    ),
                    0
                )
                AS BIGINT
            ) AS CustomFindingsCount,

            CAST(
                (
                    SELECT COUNT_BIG(1)
                    FROM dbo.DiscoveryScannedFile SF
                    WHERE
                        SF.ScanJobId = J.ScanJobId
                        AND SF.ProcessingStatus IN
                        (
                            'Failed',
                            'TimedOut'
                        )
                )
                AS BIGINT
            ) AS UnprocessedFilesCount

        FROM dbo.DiscoveryScanJob J

        LEFT JOIN dbo.DiscoveryPiiFinding F
            ON F.ScanJobId = J.ScanJobId

        LEFT JOIN dbo.DetectorCatalog C
            ON C.DetectorCatalogId = F.DetectorCatalogId

        WHERE
        (
            @AgentSearch IS NULL
            OR @AgentSearch = ''
            OR J.AgentName LIKE '%' + @AgentSearch + '%'
        )

        GROUP BY
            J.ScanJobId,
            J.AgentId,
            J.AgentName,
            J.MachineName,
            J.ScanPath,
            J.Status,
            J.CreatedOnUtc,
            J.StartedOnUtc,
            J.CompletedOnUtc,
            J.TotalFilesFound,
            J.FilesProcessed,
            J.FilesWithPii,
            J.FindingsCount,
            J.ErrorCount

        ORDER BY J.CreatedOnUtc DESC

        OFFSET @Offset ROWS
        FETCH NEXT @PageSize ROWS ONLY;
        """;

        await using var dataCommand = new SqlCommand(sql, connection);

        // pageNumber is 1-based: page 3 with pageSize 20 gives offset 40, which skips the first 40
        // rows. A pageNumber below 1 gives a negative offset, which SQL Server's OFFSET clause
        // rejects with an error.
        var offset =
            (pageNumber - 1) * pageSize;

        dataCommand.Parameters.Add(
            "@Offset",
            System.Data.SqlDbType.Int)
            .Value = offset;

        // FETCH NEXT requires a row count above zero, so a pageSize of 0 or less makes the query
        // fail on the server.
        dataCommand.Parameters.Add(
            "@PageSize",
            System.Data.SqlDbType.Int)
            .Value = pageSize;

        // A separate parameter object is needed because a SqlParameter belongs to one command. It
        // gets the same trimmed value as the count query.
        dataCommand.Parameters.Add(
            "@AgentSearch",
            System.Data.SqlDbType.NVarChar,
            200)
            .Value = string.IsNullOrWhiteSpace(agentSearch)
                ? DBNull.Value
                : agentSearch.Trim();

        // The reader is disposed before the connection, because await using declarations are
        // disposed in reverse order.
        await using var reader =
            await dataCommand.ExecuteReaderAsync(cancellationToken);

        // The loop ends when ReadAsync returns false. An offset past the last row leaves Items
        // empty while TotalRecords still reports the full count.
        while (await reader.ReadAsync(cancellationToken))
        {
            // Ordinals follow the SELECT list order, so adding or moving a SQL column means
            // renumbering every GetXxx call after it. Only StartedOnUtc and CompletedOnUtc are
            // null-checked. A NULL in any other column, including the counters, makes its getter
            // throw. GetInt64 also requires those counter columns to come back as BIGINT.
            result.Items.Add(
                new ScanJob
                {
                    ScanJobId = reader.GetGuid(0),
                    AgentId = reader.GetGuid(1),
                    AgentName = reader.GetString(2),
                    MachineName = reader.GetString(3),
                    ScanPath = reader.GetString(4),
                    Status = reader.GetString(5),
                    CreatedOnUtc = reader.GetDateTime(6),
                    StartedOnUtc =
                        reader.IsDBNull(7)
                            ? null
                            : reader.GetDateTime(7),
                    CompletedOnUtc =
                        reader.IsDBNull(8)
                            ? null
                            : reader.GetDateTime(8),
                    TotalFilesFound = reader.GetInt64(9),
                    FilesProcessed = reader.GetInt64(10),
                    FilesWithPii = reader.GetInt64(11),
                    FindingsCount = reader.GetInt64(12),
                    ErrorCount = reader.GetInt64(13),

                    BuiltInFindingsCount = reader.GetInt64(14),
                    CustomFindingsCount = reader.GetInt64(15),

                    UnprocessedFilesCount = reader.GetInt64(16)
                });
        }

        // Items holds at most pageSize rows, in the order the query returned them.
        return result;
    }

    /// <summary>
    /// Returns one page of per-agent summaries, one row for each agent with at least one job whose
    /// AgentName matches the search. Each row counts distinct files with built-in findings,
    /// distinct files with custom findings, and failed or timed-out files across that agent's jobs.
    /// </summary>
    public async Task<PagedResult<AgentScanHistorySummary>>
    GetAgentScanHistoryAsync(
        int pageNumber,
        int pageSize,
        string? agentSearch = null,
        CancellationToken cancellationToken = default)
    {
        var histories =
            new PagedResult<AgentScanHistorySummary>
            {
                PageNumber = pageNumber,
                PageSize = pageSize
            };

        await using var connection =
            _connectionFactory.CreateConnection();

        await connection.OpenAsync(cancellationToken);

        // Counts agents, not jobs. The inner query collapses matching jobs to one row per AgentId,
        // so an agent with five matching jobs counts once.
        const string countSql = """
        SELECT COUNT(1)
        FROM
        (
            SELECT
                J.AgentId
            FROM dbo.DiscoveryScanJob J
            WHERE
            (
                @AgentSearch IS NULL
                OR @AgentSearch = ''
                OR J.AgentName LIKE '%' + @AgentSearch + '%'
            )
            GROUP BY
                J.AgentId
        ) A;
        """;

        await using var countCommand =
            new SqlCommand(countSql, connection);

        countCommand.Parameters.Add(
                "@AgentSearch",
                System.Data.SqlDbType.NVarChar,
                200)
            .Value = string.IsNullOrWhiteSpace(agentSearch)
                ? DBNull.Value
                : agentSearch.Trim();

        // Gives the total number of matching agents, used for paging alongside the page of rows
        // below.
        histories.TotalRecords =
            Convert.ToInt32(
                await countCommand.ExecuteScalarAsync(
                    cancellationToken
                )
            );

        // The search filters jobs before grouping, so whether an agent appears and the
        // MAX(AgentName) shown depend only on matching jobs. The correlated counts join on AgentId
        // alone, so they cover every job of that agent. MAX picks the alphabetically greatest name
        // when an agent has used several. COUNT_BIG(DISTINCT ScannedFileId) counts a file id once
        // however many findings it has. A file with both built-in and custom findings counts in
        // both columns. Sorting by AgentName and then AgentId keeps tied names in a fixed order
        // from page to page.
        const string sql = """
        SELECT
            A.AgentId,
            A.AgentName,

            CAST(
                (
                    SELECT COUNT_BIG(DISTINCT F.ScannedFileId)
                    FROM dbo.DiscoveryPiiFinding F
                    INNER JOIN dbo.DiscoveryScanJob JF
                        ON JF.ScanJobId = F.ScanJobId
                    INNER JOIN dbo.DetectorCatalog C
                        ON C.DetectorCatalogId =
                            F.DetectorCatalogId
                    WHERE
                        JF.AgentId = A.AgentId
                        AND C.IsBuiltIn = 1
                )
                AS BIGINT
            ) AS PiiFiles,

            CAST(
                (
                    SELECT COUNT_BIG(DISTINCT F.ScannedFileId)
                    FROM dbo.DiscoveryPiiFinding F
                    INNER JOIN dbo.DiscoveryScanJob JF
                        ON JF.ScanJobId = F.ScanJobId
                    INNER JOIN dbo.DetectorCatalog C
                        ON C.DetectorCatalogId =
                            F.DetectorCatalogId
                    WHERE
                        JF.AgentId = A.AgentId
                        AND C.IsBuiltIn = 0
                )
                AS BIGINT
            ) AS CustomPiiFiles,

            CAST(
                (
                    SELECT COUNT_BIG(1)
                    FROM dbo.DiscoveryScannedFile SF
                    INNER JOIN dbo.DiscoveryScanJob JSF
                        ON JSF.ScanJobId = SF.ScanJobId
                    WHERE
                        JSF.AgentId = A.AgentId
                        AND SF.ProcessingStatus IN
                        (
                            'Failed',
                            'TimedOut'
                        )
                )
                AS BIGINT
            ) AS UnprocessedFiles

        FROM
        (
            SELECT
                J.AgentId,
                MAX(J.AgentName) AS AgentName
            FROM dbo.DiscoveryScanJob J
            WHERE
            (
                @AgentSearch IS NULL
                OR @AgentSearch = ''
                OR J.AgentName LIKE '%' + @AgentSearch + '%'
            )
            GROUP BY
                J.AgentId
        ) A

        ORDER BY
            A.AgentName,
            A.AgentId

        OFFSET @Offset ROWS
        FETCH NEXT @PageSize ROWS ONLY;
        """;

        await using var command =
            new SqlCommand(sql, connection);

        // Same 1-based paging rule as GetScanJobsAsync: page 2 of size 10 starts after agent 10.
        var offset = (pageNumber - 1) * pageSize;

        command.Parameters.Add(
            "@Offset",
            System.Data.SqlDbType.Int)
            .Value = offset;

        command.Parameters.Add(
            "@PageSize",
            System.Data.SqlDbType.Int)
            .Value = pageSize;

        // Must match the count query's value, or TotalRecords and the page would describe
        // different agent sets.
        command.Parameters.Add(
                "@AgentSearch",
                System.Data.SqlDbType.NVarChar,
                200)
            .Value = string.IsNullOrWhiteSpace(agentSearch)
                ? DBNull.Value
                : agentSearch.Trim();

        await using var reader =
            await command.ExecuteReaderAsync(cancellationToken);

        while (await reader.ReadAsync(cancellationToken))
        {
            // MAX returns NULL when the name of every matching job is NULL, which is why the
            // IsDBNull guard maps that case to an empty string. The three BIGINT counts are
            // narrowed with Convert.ToInt32, which throws OverflowException above int.MaxValue
            // rather than wrapping.
            histories.Items.Add(
                new AgentScanHistorySummary
                {
                    AgentId = reader.GetGuid(0),
                    AgentName =
                        reader.IsDBNull(1)
                            ? string.Empty
                            : reader.GetString(1),
                    PiiFiles =
                        Convert.ToInt32(
                            reader.GetInt64(2)
                        ),
                    CustomPiiFiles =
                        Convert.ToInt32(
                            reader.GetInt64(3)
                        ),
                    UnprocessedFiles =
                        Convert.ToInt32(
                            reader.GetInt64(4)
                        )
                });
        }

        // When the search matches no agent, Items is empty and TotalRecords is 0.
        return histories;
    }

    /// <summary>
    /// Returns one page of calendar months for one agent, newest first. Each month carries the job
    /// count, summed FilesProcessed, distinct built-in and custom PII files, total findings and
    /// failed or timed-out files. A job's month comes from StartedOnUtc, or from CreatedOnUtc when
    /// that is NULL. Every subquery uses the same expression, so its counts line up with the month
    /// row.
    /// </summary>
    public async Task<PagedResult<AgentMonthlyScanHistory>>
    GetAgentMonthlyScanHistoryAsync(
        Guid agentId,
        int pageNumber,
        int pageSize,
        CancellationToken cancellationToken = default)
    {
        var histories =
            new PagedResult<AgentMonthlyScanHistory>
            {
                PageNumber = pageNumber,
                PageSize = pageSize
            };

        await using var connection =
            _connectionFactory.CreateConnection();

        await connection.OpenAsync(cancellationToken);

        // Counts distinct year-and-month pairs for the agent. Jobs spread over three months give
        // TotalRecords 3, however many jobs each month holds.
        const string countSql = """
        SELECT COUNT(1)
        FROM
        (
            SELECT
                YEAR(COALESCE(J.StartedOnUtc, J.CreatedOnUtc)) AS ScanYear,
                MONTH(COALESCE(J.StartedOnUtc, J.CreatedOnUtc)) AS ScanMonth
            FROM dbo.DiscoveryScanJob J
            WHERE
                J.AgentId = @AgentId
            GROUP BY
                YEAR(COALESCE(J.StartedOnUtc, J.CreatedOnUtc)),
                MONTH(COALESCE(J.StartedOnUtc, J.CreatedOnUtc))
        ) M;
        """;

        await using var countCommand =
            new SqlCommand(countSql, connection);

        // An agent id with no jobs makes the inner query return no groups, so the count is 0.
        countCommand.Parameters.Add(
            "@AgentId",
            System.Data.SqlDbType.UniqueIdentifier).Value =
            agentId;

        histories.TotalRecords =
            Convert.ToInt32(
                await countCommand.ExecuteScalarAsync(
                    cancellationToken
                )
            );

        // Each subquery recomputes the month from JF or JSF and compares it with M's year and
        // month, so it matches jobs by month value rather than by job id. Findings counts every
        // finding row of those jobs without joining the catalog. Findings with no matching catalog
        // row therefore count there but appear in neither PII file column. COALESCE turns an
        // all-NULL FilesProcessed sum into 0. Sorting by year and then month, both descending,
        // puts the latest month on page 1.
        const string sql = """
        SELECT
            M.ScanYear,
            M.ScanMonth,
            M.Scans,
            M.FilesProcessed,

            CAST(
                (
                    SELECT COUNT_BIG(DISTINCT F.ScannedFileId)
                    FROM dbo.DiscoveryPiiFinding F
                    INNER JOIN dbo.DiscoveryScanJob JF
                        ON JF.ScanJobId = F.ScanJobId
                    INNER JOIN dbo.DetectorCatalog C
                        ON C.DetectorCatalogId =
                            F.DetectorCatalogId
                    WHERE
                        JF.AgentId = @AgentId
                        AND YEAR(
                            COALESCE(
                                JF.StartedOnUtc,
                                JF.CreatedOnUtc
                            )
                        ) = M.ScanYear
                        AND MONTH(
                            COALESCE(
                                JF.StartedOnUtc,
                                JF.CreatedOnUtc
                            )
                        ) = M.ScanMonth
                        AND C.IsBuiltIn = 1
                )
                AS BIGINT
            ) AS PiiFiles,

            CAST(
                (
                    SELECT COUNT_BIG(DISTINCT F.ScannedFileId)
                    FROM dbo.DiscoveryPiiFinding F
                    INNER JOIN dbo.DiscoveryScanJob JF
                        ON JF.ScanJobId = F.ScanJobId
                    INNER JOIN dbo.DetectorCatalog C
                        ON C.DetectorCatalogId =
                            F.DetectorCatalogId
                    WHERE
                        JF.AgentId = @AgentId
                        AND YEAR(
                            COALESCE(
                                JF.StartedOnUtc,
                                JF.CreatedOnUtc
                            )
                        ) = M.ScanYear
                        AND MONTH(
                            COALESCE(
                                JF.StartedOnUtc,
                                JF.CreatedOnUtc
                            )
                        ) = M.ScanMonth
                        AND C.IsBuiltIn = 0
                )
                AS BIGINT
            ) AS CustomPiiFiles,

            CAST(
                (
                    SELECT COUNT_BIG(1)
                    FROM dbo.DiscoveryPiiFinding F
                    INNER JOIN dbo.DiscoveryScanJob JF
                        ON JF.ScanJobId = F.ScanJobId
                    WHERE
                        JF.AgentId = @AgentId
                        AND YEAR(
                            COALESCE(
                                JF.StartedOnUtc,
                                JF.CreatedOnUtc
                            )
                        ) = M.ScanYear
                        AND MONTH(
                            COALESCE(
                                JF.StartedOnUtc,
                                JF.CreatedOnUtc
                            )
                        ) = M.ScanMonth
                )
                AS BIGINT
            ) AS Findings,

            CAST(
                (
                    SELECT COUNT_BIG(1)
                    FROM dbo.DiscoveryScannedFile SF
                    INNER JOIN dbo.DiscoveryScanJob JSF
                        ON JSF.ScanJobId = SF.ScanJobId
                    WHERE
                        JSF.AgentId = @AgentId
                        AND YEAR(
                            COALESCE(
                                JSF.StartedOnUtc,
                                JSF.CreatedOnUtc
                            )
                        ) = M.ScanYear
                        AND MONTH(
                            COALESCE(
                                JSF.StartedOnUtc,
                                JSF.CreatedOnUtc
                            )
                        ) = M.ScanMonth
                        AND SF.ProcessingStatus IN
                        (
                            'Failed',
                            'TimedOut'
                        )
                )
                AS BIGINT
            ) AS UnprocessedFiles

        FROM
        (
            SELECT
                YEAR(
                    COALESCE(
                        J.StartedOnUtc,
                        J.CreatedOnUtc
                    )
                ) AS ScanYear,

                MONTH(
                    COALESCE(
                        J.StartedOnUtc,
                        J.CreatedOnUtc
                    )
                ) AS ScanMonth,

                COUNT_BIG(1) AS Scans,

                COALESCE(
                    SUM(J.FilesProcessed),
                    0
                ) AS FilesProcessed

            FROM dbo.DiscoveryScanJob J

            WHERE
                J.AgentId = @AgentId

            GROUP BY
                YEAR(
                    COALESCE(
                        J.StartedOnUtc,
                        J.CreatedOnUtc
                    )
                ),
                MONTH(
                    COALESCE(
                        J.StartedOnUtc,
                        J.CreatedOnUtc
                    )
                )
        ) M

        ORDER BY
            M.ScanYear DESC,
            M.ScanMonth DESC

        OFFSET @Offset ROWS
        FETCH NEXT @PageSize ROWS ONLY;
        """;

        await using var command =
            new SqlCommand(sql, connection);

        // With months as rows, page 1 of size 12 covers the twelve most recent months in which the
        // agent ran at least one job.
        var offset = (pageNumber - 1) * pageSize;

        // The agent id is bound once here and used by the outer query and all four subqueries.
        command.Parameters.Add(
            "@AgentId",
            System.Data.SqlDbType.UniqueIdentifier).Value =
            agentId;

        command.Parameters.Add(
            "@Offset",
            System.Data.SqlDbType.Int).Value =
            offset;

        command.Parameters.Add(
            "@PageSize",
            System.Data.SqlDbType.Int).Value =
            pageSize;

        await using var reader =
            await command.ExecuteReaderAsync(
                cancellationToken
            );

        while (await reader.ReadAsync(cancellationToken))
        {
            // YEAR and MONTH return int, hence GetInt32. Month is always from 1 to 12, so the
            // DateTime built from it below is always a valid first of the month.
            var year = reader.GetInt32(0);
            var month = reader.GetInt32(1);

            // MonthDisplay formats with the current culture, giving the full month name and the
            // four-digit year, so the text changes with the thread's culture. Only Scans is
            // narrowed to int, with Convert.ToInt32 throwing past int.MaxValue. The other counts
            // stay long.
            histories.Items.Add(
                new AgentMonthlyScanHistory
                {
                    Year = year,
                    Month = month,
                    MonthDisplay =
                        new DateTime(year, month, 1)
                            .ToString("MMMM yyyy"),
                    Scans =
                        Convert.ToInt32(
                            reader.GetInt64(2)
                        ),
                    FilesProcessed =
                        reader.GetInt64(3),
                    PiiFiles =
                        reader.GetInt64(4),
                    CustomPiiFiles =
                        reader.GetInt64(5),
                    Findings =
                        reader.GetInt64(6),
                    UnprocessedFiles =
                        reader.GetInt64(7)
                });
        }

        // Items are in the SQL order, newest month first.
        return histories;
    }

    /// <summary>
    /// Lists one page of jobs for one agent whose effective start, StartedOnUtc or else
    /// CreatedOnUtc, falls in the given year and month, each with per-job counts. It uses the same
    /// month expression as GetAgentMonthlyScanHistoryAsync. So TotalRecords here equals the Scans
    /// value of that month's row there.
    /// </summary>
    public async Task<PagedResult<MonthlyScanHistoryItem>>
    GetMonthlyScansAsync(
        Guid agentId,
        int year,
        int month,
        int pageNumber,
        int pageSize,
        CancellationToken cancellationToken = default)
    {
        var monthlyScans =
            new PagedResult<MonthlyScanHistoryItem>
            {
                PageNumber = pageNumber,
                PageSize = pageSize
            };

        await using var connection =
            _connectionFactory.CreateConnection();

        await connection.OpenAsync(cancellationToken);

        // YEAR and MONTH are computed for each row and compared with the arguments. An
        // out-of-range value such as month 13 simply matches nothing and raises no error.
        const string countSql = """
        SELECT COUNT(1)
        FROM dbo.DiscoveryScanJob J
        WHERE
            J.AgentId = @AgentId
            AND YEAR(COALESCE(J.StartedOnUtc, J.CreatedOnUtc)) = @Year
            AND MONTH(COALESCE(J.StartedOnUtc, J.CreatedOnUtc)) = @Month;
        """;

        await using var countCommand =
            new SqlCommand(countSql, connection);

        countCommand.Parameters.Add(
            "@AgentId",
            System.Data.SqlDbType.UniqueIdentifier).Value =
            agentId;

        countCommand.Parameters.Add(
            "@Year",
            System.Data.SqlDbType.Int).Value =
            year;

        // Year and month are sent as Int, matching the int returned by YEAR and MONTH in the
        // comparison.
        countCommand.Parameters.Add(
            "@Month",
            System.Data.SqlDbType.Int).Value =
            month;

        // Jobs in the requested month, used as the paging total.
        monthlyScans.TotalRecords =
            Convert.ToInt32(
                await countCommand.ExecuteScalarAsync(
                    cancellationToken
                )
            );

        // PiiFiles counts distinct files with built-in findings only, and there is no custom-file
        // column here. Findings counts every finding row of the job regardless of detector. Ties
        // on the effective start are broken by ScanJobId DESC, so paging stays stable.
        const string sql = """
        SELECT
            J.ScanJobId,
            J.StartedOnUtc,
            J.CompletedOnUtc,
            J.FilesProcessed,

            CAST(
                (
                    SELECT COUNT_BIG(DISTINCT F.ScannedFileId)
                    FROM dbo.DiscoveryPiiFinding F
                    INNER JOIN dbo.DetectorCatalog C
                        ON C.DetectorCatalogId = F.DetectorCatalogId
                    WHERE
                        F.ScanJobId = J.ScanJobId
                        AND C.IsBuiltIn = 1
                )
                AS BIGINT
            ) AS PiiFiles,

            CAST(
                (
                    SELECT COUNT_BIG(1)
                    FROM dbo.DiscoveryPiiFinding F
                    WHERE
                        F.ScanJobId = J.ScanJobId
                )
                AS BIGINT
            ) AS Findings,

            CAST(
                (
                    SELECT COUNT_BIG(1)
                    FROM dbo.DiscoveryScannedFile SF
                    WHERE
                        SF.ScanJobId = J.ScanJobId
                        AND SF.ProcessingStatus IN
                        (
                            'Failed',
                            'TimedOut'
                        )
                )
                AS BIGINT
            ) AS UnprocessedFiles

        FROM dbo.DiscoveryScanJob J

        WHERE
            J.AgentId = @AgentId
            AND YEAR(COALESCE(J.StartedOnUtc, J.CreatedOnUtc)) = @Year
            AND MONTH(COALESCE(J.StartedOnUtc, J.CreatedOnUtc)) = @Month

        ORDER BY
            COALESCE(J.StartedOnUtc, J.CreatedOnUtc) DESC,
            J.ScanJobId DESC

        OFFSET @Offset ROWS
        FETCH NEXT @PageSize ROWS ONLY;
        """;

        await using var command =
            new SqlCommand(sql, connection);

        // Same 1-based paging as the other readers, with a negative offset for a page below 1
        // rejected by the server.
        var offset = (pageNumber - 1) * pageSize;

        command.Parameters.Add(
            "@AgentId",
            System.Data.SqlDbType.UniqueIdentifier).Value =
            agentId;

        command.Parameters.Add(
            "@Year",
            System.Data.SqlDbType.Int).Value =
            year;

        command.Parameters.Add(
            "@Month",
            System.Data.SqlDbType.Int).Value =
            month;

        command.Parameters.Add(
            "@Offset",
            System.Data.SqlDbType.Int).Value =
            offset;

        command.Parameters.Add(
            "@PageSize",
            System.Data.SqlDbType.Int).Value =
            pageSize;

        await using var reader =
            await command.ExecuteReaderAsync(
                cancellationToken
            );

        while (await reader.ReadAsync(cancellationToken))
        {
            // The insert leaves CompletedOnUtc to the table's default, and only
            // CompleteScanJobAsync writes it, so both times are read as nullable. The explicit
            // DateTime? cast lets the conditional mix null with a DateTime.
            var startedOn =
                reader.IsDBNull(1)
                    ? (DateTime?)null
                    : reader.GetDateTime(1);

            var completedOn =
                reader.IsDBNull(2)
                    ? (DateTime?)null
                    : reader.GetDateTime(2);

            // The display strings use "dd MMM yyyy, hh:mm tt", a 12-hour clock with the culture's
            // AM/PM designator, and a missing time shows "-". The times are shown as stored, the
            // India Standard Time wall-clock values written by the insert and updates, with no
            // further conversion.
            monthlyScans.Items.Add(
                new MonthlyScanHistoryItem
                {
                    ScanJobId =
                        reader.GetGuid(0),
                    StartedOnUtc =
                        startedOn,
                    CompletedOnUtc =
                        completedOn,
                    StartedDisplay =
                        startedOn?.ToString(
                            "dd MMM yyyy, hh:mm tt"
                        ) ?? "-",
                    CompletedDisplay =
                        completedOn?.ToString(
                            "dd MMM yyyy, hh:mm tt"
                        ) ?? "-",
                    FilesProcessed =
                        reader.GetInt64(3),
                    PiiFiles =
                        reader.GetInt64(4),
                    Findings =
                        reader.GetInt64(5),
                    UnprocessedFiles =
                        reader.GetInt64(6)
                });
        }

        // Items may be empty when the month has no jobs or the page is past the end. TotalRecords
        // still gives the month's full job count.
        return monthlyScans;
    }
}
