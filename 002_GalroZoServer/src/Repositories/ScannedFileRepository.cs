/*
 * Records and reads per-file results of discovery scans in the DiscoveryScannedFile table. Each
 * public method opens its own connection from the injected factory, runs one parameterized
 * statement and disposes the connection when it finishes. The only shared state is the factory.
 * The insert takes file size and last-write time from the file on disk at the moment of the call.
 * Both reads pass every row through one mapper that reads columns by position.
 */
using GalroZo.Server.Database;
using GalroZo.Shared.Models;
using Microsoft.Data.SqlClient;
using System.Data;

namespace GalroZo.Server.Repositories;

public class ScannedFileRepository
{
    /// <summary>
    /// This is the only state the repository holds; every call creates a fresh connection from it
    /// instead of keeping one open.
    /// </summary>
    private readonly SqlConnectionFactory _connectionFactory;

    public ScannedFileRepository(SqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
    }

    /// <summary>
    /// Returns the identity value that the OUTPUT INSERTED clause hands back as a single scalar, so
    /// no second query is needed to learn the new ScannedFileId.
    /// </summary>
    public async Task<long> CreateScannedFileAsync(CreateScannedFileRequest request,
        CancellationToken cancellationToken = default)
    {
        // Name, FullName and Extension come from the path string alone; a relative path is
        // resolved against the process's current directory in FullName. For example, C:\scan\a.pdf
        // gives a.pdf, the full path and .pdf, and a name without a dot gives an empty extension.
        // Only Exists, Length and LastWriteTimeUtc touch the disk.
        var file = new FileInfo(request.FilePath);

        await using var connection = _connectionFactory.CreateConnection();

        await connection.OpenAsync(cancellationToken);

        // ProcessedOnUtc is stamped by the database server's clock through SYSUTCDATETIME, not
        // taken from the request.
        await using var command = new SqlCommand(
            """
            INSERT INTO dbo.DiscoveryScannedFile
            (
                ScanJobId,
                FileName,
                FilePath,
                FileExtension,
                FileSizeBytes,
                LastModifiedOnUtc,
                ProcessingStatus,
                ExtractedTextLength,
                FindingsCount,
                ErrorMessage,
                ProcessedOnUtc
            )
            OUTPUT INSERTED.ScannedFileId
            VALUES
            (
                @ScanJobId,
                @FileName,
                @FilePath,
                @FileExtension,
                @FileSizeBytes,
                @LastModifiedOnUtc,
                @ProcessingStatus,
                @ExtractedTextLength,
                @FindingsCount,
                @ErrorMessage,
                SYSUTCDATETIME()
            );
            """,
            connection);

        command.Parameters.Add("@ScanJobId", SqlDbType.UniqueIdentifier).Value = request.ScanJobId;
        command.Parameters.Add("@FileName", SqlDbType.NVarChar, 500).Value = file.Name;
        command.Parameters.Add("@FilePath", SqlDbType.NVarChar, 2000).Value = file.FullName;
        command.Parameters.Add("@FileExtension", SqlDbType.NVarChar, 20).Value = file.Extension;
        // A path that does not exist is still recorded, with size 0 and a NULL last-modified time,
        // instead of failing the insert.
        command.Parameters.Add("@FileSizeBytes", SqlDbType.BigInt).Value = file.Exists ? file.Length : 0;
        command.Parameters.Add("@LastModifiedOnUtc", SqlDbType.DateTime2).Value =
            file.Exists ? file.LastWriteTimeUtc : DBNull.Value;
        command.Parameters.Add("@ProcessingStatus", SqlDbType.NVarChar, 30).Value =
            request.ProcessingStatus;
        command.Parameters.Add("@ExtractedTextLength", SqlDbType.Int).Value =
            request.ExtractedTextLength;
        command.Parameters.Add("@FindingsCount", SqlDbType.Int).Value =
            request.FindingsCount;
        // Null, empty or whitespace-only messages are stored as NULL, so the mapper reads them
        // back as null rather than as blank text.
        command.Parameters.Add("@ErrorMessage", SqlDbType.NVarChar, 2000).Value =
            string.IsNullOrWhiteSpace(request.ErrorMessage)
                ? DBNull.Value
                : request.ErrorMessage;

        var result =
            await command.ExecuteScalarAsync(cancellationToken);

        return Convert.ToInt64(result);
    }

    /// <summary>
    /// Returns every row for the job, newest ProcessedOnUtc first; rows with equal times come back
    /// in no fixed order. An unknown job yields an empty list, not null.
    /// </summary>
    public async Task<List<ScannedFile>> GetScannedFilesByScanJobIdAsync(Guid scanJobId,
        CancellationToken cancellationToken = default)
    {
        var files = new List<ScannedFile>();

        await using var connection = _connectionFactory.CreateConnection();

        await connection.OpenAsync(cancellationToken);

        await using var command = new SqlCommand(
            """
            SELECT
                ScannedFileId,
                ScanJobId,
                FileName,
                FilePath,
                FileExtension,
                FileSizeBytes,
                LastModifiedOnUtc,
                ProcessingStatus,
                ExtractedTextLength,
                FindingsCount,
                ErrorMessage,
                ProcessedOnUtc
            FROM dbo.DiscoveryScannedFile
            WHERE ScanJobId = @ScanJobId
            ORDER BY ProcessedOnUtc DESC;
            """,
            connection);

        command.Parameters.Add("@ScanJobId", SqlDbType.UniqueIdentifier).Value =
            scanJobId;

        await using var reader =
            await command.ExecuteReaderAsync(cancellationToken);

        while (await reader.ReadAsync(cancellationToken))
        {
            files.Add(MapScannedFile(reader));
        }

        return files;
    }
	
	/// <summary>
	/// Narrows the job's files to those with at least one finding whose detector catalog entry has
	/// IsBuiltIn = 1, and the finding must carry the same ScanJobId as the file. EXISTS keeps each
	/// file to one row however many matching findings it has, where a plain join would repeat the
	/// file once per finding. Ties on ProcessedOnUtc are ordered by FileName.
	/// </summary>
	public async Task<List<ScannedFile>> GetBuiltInPiiFilesByScanJobIdAsync(
	    Guid scanJobId,
	    CancellationToken cancellationToken = default)
	{
	    var files = new List<ScannedFile>();

	    await using var connection =
	        _connectionFactory.CreateConnection();

	    await connection.OpenAsync(cancellationToken);

	    await using var command = new SqlCommand(
	        """
	        SELECT
	            SF.ScannedFileId,
	            SF.ScanJobId,
	            SF.FileName,
	            SF.FilePath,
	            SF.FileExtension,
	            SF.FileSizeBytes,
	            SF.LastModifiedOnUtc,
	            SF.ProcessingStatus,
	            SF.ExtractedTextLength,
	            SF.FindingsCount,
	            SF.ErrorMessage,
	            SF.ProcessedOnUtc
	        FROM dbo.DiscoveryScannedFile SF
	        WHERE
	            SF.ScanJobId = @ScanJobId
	            AND EXISTS
	            (
	                SELECT 1
	                FROM dbo.DiscoveryPiiFinding F
	                INNER JOIN dbo.DetectorCatalog C
	                    ON C.DetectorCatalogId =
	                        F.DetectorCatalogId
	                WHERE
	                    F.ScannedFileId =
	                        SF.ScannedFileId
	                    AND F.ScanJobId =
	                        SF.ScanJobId
	                    AND C.IsBuiltIn = 1
	            )
	        ORDER BY
	            SF.ProcessedOnUtc DESC,
	            SF.FileName;
	        """,
	        connection);

	    command.Parameters.Add(
	        "@ScanJobId",
	        SqlDbType.UniqueIdentifier
	    ).Value = scanJobId;

	    await using var reader =
	        await command.ExecuteReaderAsync(cancellationToken);

	    while (await reader.ReadAsync(cancellationToken))
	    {
	        files.Add(MapScannedFile(reader));
	    }

	    return files;
	}

    /// <summary>
    /// Reads by column position, so both SELECT lists must keep these twelve columns in exactly
    /// this order; adding or reordering a column there shifts every index here. Only
    /// LastModifiedOnUtc, ErrorMessage and ProcessedOnUtc are checked for NULL, and a NULL in any
    /// other column makes its typed getter throw.
    /// </summary>
    private static ScannedFile MapScannedFile(SqlDataReader reader)
    {
        return new ScannedFile
        {
            ScannedFileId = reader.GetInt64(0),
            ScanJobId = reader.GetGuid(1),
            FileName = reader.GetString(2),
            FilePath = reader.GetString(3),
            FileExtension = reader.GetString(4),
            FileSizeBytes = reader.GetInt64(5),
            LastModifiedOnUtc = reader.IsDBNull(6)
                ? null
                : reader.GetDateTime(6),
            ProcessingStatus = reader.GetString(7),
            ExtractedTextLength = reader.GetInt32(8),
            FindingsCount = reader.GetInt32(9),
            ErrorMessage = reader.IsDBNull(10)
                ? null
                : reader.GetString(10),
            ProcessedOnUtc = reader.IsDBNull(11)
                ? null
                : reader.GetDateTime(11)
        };
    }
}
