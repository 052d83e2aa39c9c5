/*
 * Loads the newest published detector package from SQL Server and fills it with the detection
 * rules it serves. One connection, opened per call, runs two queries in order. A header query
 * picks the package row. Only if one exists does a second query join active rules to enabled
 * catalog entries and map each row into a DetectionRule. Two small helpers turn database nulls
 * into C# nulls for the optional columns.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using GalroZo.Server.Database;
using GalroZo.Shared.Models;

namespace GalroZo.Server.Repositories;

/// <summary>
/// Holds no state but the connection factory, so each call to GetLatestPublishedPackageAsync
/// creates, opens and disposes its own connection.
/// </summary>
public class DetectorPackageRepository
{
    private readonly SqlConnectionFactory _connectionFactory;

    public DetectorPackageRepository(
        SqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
    }

    /// <summary>
    /// Returns null when no package has status Published. Otherwise it returns the package header
    /// with its Rules list filled and RuleCount set to the number of rules actually loaded. The
    /// token is passed to the open, execute and read calls, so cancelling can stop the method at
    /// any of those steps.
    /// </summary>
    public async Task<DetectorPackageResponse?>
        GetLatestPublishedPackageAsync(
            CancellationToken cancellationToken = default)
    {
        // A declaration-style using keeps the connection open until the method returns, so both
        // queries share it and it is disposed even if mapping throws.
        await using SqlConnection connection =
            _connectionFactory.CreateConnection();

        await connection.OpenAsync(
            cancellationToken);

        DetectorPackageResponse? response = null;

        // When two published rows share a PublishedAtUtc, CreatedAtUtc DESC decides which one
        // wins, so the choice stays stable. DetectorPackageId is selected here but never read
        // below.
        const string headerSql = """
SELECT TOP (1)
    DetectorPackageId,
    VersionNumber,
    RuleCount,
    PublishedAtUtc
FROM dbo.DetectorPackages
WHERE PackageStatus = 'Published'
ORDER BY
    PublishedAtUtc DESC,
    CreatedAtUtc DESC;
""";

        // The block-scoped usings close the header reader before the rules command runs. On a
        // connection without multiple active result sets, SqlClient refuses a second command while
        // a reader is still open.
        await using (SqlCommand headerCommand =
            new SqlCommand(
                headerSql,
                connection))
        {
            await using (SqlDataReader headerReader =
                await headerCommand.ExecuteReaderAsync(
                    cancellationToken))
            {
                // With no matching row, response stays null and the rules query below is never
                // sent.
                if (await headerReader.ReadAsync(
                    cancellationToken))
                {
                    // RuleCount read here is only provisional; it is overwritten after the rules
                    // are loaded.
                    response =
                        new DetectorPackageResponse
                        {
                            VersionNumber =
                                headerReader.GetString(
                                    headerReader.GetOrdinal(
                                        "VersionNumber")),

                            RuleCount =
                                headerReader.GetInt32(
                                    headerReader.GetOrdinal(
                                        "RuleCount")),

                            PublishedAtUtc =
                                headerReader.GetDateTime(
                                    headerReader.GetOrdinal(
                                        "PublishedAtUtc"))
                        };
                }
            }
        }

        if (response == null)
        {
            return null;
        }

        // Rules are not filtered by the package row chosen above. Every active rule whose catalog
        // entry is enabled is returned, ordered by Priority with DetectionRuleId as a tie-break,
        // so the list order is repeatable between calls.
        const string rulesSql = """
SELECT
    ruleTable.DetectorCatalogId,
    ruleTable.DetectionRuleId,

    catalog.DetectorCode,
    catalog.DetectorName,
    catalog.Category AS DetectorCategory,
    catalog.ValidatorKey,
    catalog.DefaultRiskLevel,

    ruleTable.DetectorVersion,
    ruleTable.RuleCode,
    ruleTable.PiiCategory,
    ruleTable.RegexPattern,
    ruleTable.NormalizationType,
    ruleTable.ValidationType,
    ruleTable.MaskingType,
    ruleTable.RiskLevel,
    ruleTable.CountryCode,
    ruleTable.Priority,
    ruleTable.IsActive,
    ruleTable.Description,
    ruleTable.Example1,
    ruleTable.Example2,
    ruleTable.Example3,
    ruleTable.MinimumLength,
    ruleTable.MaximumLength,
    ruleTable.AllowSpaces,
    ruleTable.AllowHyphen,
    ruleTable.AllowBrackets,
    ruleTable.AllowCountryCode,
    ruleTable.IsChecksumRequired,
    ruleTable.PositiveContext,
    ruleTable.NegativeContext,
    ruleTable.ContextDistance
FROM dbo.DiscoveryDetectionRule AS ruleTable
INNER JOIN dbo.DetectorCatalog AS catalog
    ON catalog.DetectorCatalogId =
       ruleTable.DetectorCatalogId
WHERE
    ruleTable.IsActive = 1
    AND catalog.IsEnabled = 1
ORDER BY
    ruleTable.Priority,
    ruleTable.DetectionRuleId;
""";

        // These usings last to the end of the method, which is safe because no further command
        // runs on the connection after this reader.
        await using SqlCommand rulesCommand =
            new SqlCommand(
                rulesSql,
                connection);

        await using SqlDataReader rulesReader =
            await rulesCommand.ExecuteReaderAsync(
                cancellationToken);

        // Zero matching rules is not an error: the loop simply ends and the package is returned
        // with an empty Rules list and RuleCount 0.
        while (await rulesReader.ReadAsync(
            cancellationToken))
        {
            // Columns read with plain GetString, GetInt32 or GetBoolean are treated as required,
            // and a database null in any of them throws. The selected DetectorVersion column is
            // ignored: every rule is stamped with the package's VersionNumber instead. A null
            // RiskLevel falls back to the catalog's DefaultRiskLevel, so a rule overriding nothing
            // inherits it. Because the query keeps only IsActive = 1, IsActive is true on every
            // mapped rule.
            response.Rules.Add(
                new DetectionRule
                {
                    DetectorCatalogId =
                        rulesReader.GetGuid(
                            rulesReader.GetOrdinal(
                                "DetectorCatalogId")),

                    DetectionRuleId =
                        rulesReader.GetInt32(
                            rulesReader.GetOrdinal(
                                "DetectionRuleId")),

                    DetectorCode =
                        rulesReader.GetString(
                            rulesReader.GetOrdinal(
                                "DetectorCode")),

                    DetectorName =
                        rulesReader.GetString(
                            rulesReader.GetOrdinal(
                                "DetectorName")),

                    DetectorCategory =
                        rulesReader.GetString(
                            rulesReader.GetOrdinal(
                                "DetectorCategory")),

                    ValidatorKey =
                        rulesReader.IsDBNull(
                            rulesReader.GetOrdinal(
                                "ValidatorKey"))
                            ? null
                            : rulesReader.GetString(
                                rulesReader.GetOrdinal(
                                    "ValidatorKey")),

                    DetectorVersion =
                        response.VersionNumber,

                    RuleCode =
                        rulesReader.GetString(
                            rulesReader.GetOrdinal(
                                "RuleCode")),

                    PiiCategory =
                        rulesReader.GetInt32(
                            rulesReader.GetOrdinal(
                                "PiiCategory")),

                    RegexPattern =
                        rulesReader.GetString(
                            rulesReader.GetOrdinal(
                                "RegexPattern")),

                    NormalizationType =
                        rulesReader.GetString(
                            rulesReader.GetOrdinal(
                                "NormalizationType")),

                    ValidationType =
                        rulesReader.GetString(
                            rulesReader.GetOrdinal(
                                "ValidationType")),

                    MaskingType =
                        rulesReader.GetString(
                            rulesReader.GetOrdinal(
                                "MaskingType")),

                    RiskLevel =
                        rulesReader.IsDBNull(
                            rulesReader.GetOrdinal(
                                "RiskLevel"))
                            ? rulesReader.GetString(
                                rulesReader.GetOrdinal(
                                    "DefaultRiskLevel"))
                            : rulesReader.GetString(
                                rulesReader.GetOrdinal(
                                    "RiskLevel")),

                    CountryCode =
                        rulesReader.IsDBNull(
                            rulesReader.GetOrdinal(
                                "CountryCode"))
                            ? null
                            : rulesReader.GetString(
                                rulesReader.GetOrdinal(
                                    "CountryCode")),

                    Priority =
                        rulesReader.GetInt32(
                            rulesReader.GetOrdinal(
                                "Priority")),

                    IsActive =
                        rulesReader.GetBoolean(
                            rulesReader.GetOrdinal(
                                "IsActive")),

                    Description =
                        GetNullableString(
                            rulesReader,
                            "Description"),

                    Example1 =
                        GetNullableString(
                            rulesReader,
                            "Example1"),

                    Example2 =
                        GetNullableString(
                            rulesReader,
                            "Example2"),

                    Example3 =
                        GetNullableString(
                            rulesReader,
                            "Example3"),

                    MinimumLength =
                        GetNullableInt32(
                            rulesReader,
                            "MinimumLength"),

                    MaximumLength =
                        GetNullableInt32(
                            rulesReader,
                            "MaximumLength"),

                    AllowSpaces =
                        rulesReader.GetBoolean(
                            rulesReader.GetOrdinal(
                                "AllowSpaces")),

                    AllowHyphen =
                        rulesReader.GetBoolean(
                            rulesReader.GetOrdinal(
                                "AllowHyphen")),

                    AllowBrackets =
                        rulesReader.GetBoolean(
                            rulesReader.GetOrdinal(
                                "AllowBrackets")),

                    AllowCountryCode =
                        rulesReader.GetBoolean(
                            rulesReader.GetOrdinal(
                                "AllowCountryCode")),

                    IsChecksumRequired =
                        rulesReader.GetBoolean(
                            rulesReader.GetOrdinal(
                                "IsChecksumRequired")),

                    PositiveContext =
                        GetNullableString(
                            rulesReader,
                            "PositiveContext"),

                    NegativeContext =
                        GetNullableString(
                            rulesReader,
                            "NegativeContext"),

                    ContextDistance =
                        rulesReader.GetInt32(
                            rulesReader.GetOrdinal(
                                "ContextDistance"))
                });
        }

        // The stored header count is replaced by the rows actually read. For example, a header
        // saying 12 but 10 matching rules yields RuleCount 10.
        response.RuleCount =
            response.Rules.Count;

        return response;
    }

    /// <summary>
    /// Looks the column up by name on each call, so a renamed or missing column throws from
    /// GetOrdinal rather than returning null.
    /// </summary>
    private static string? GetNullableString(
        SqlDataReader reader,
        string columnName)
    {
        var ordinal =
            reader.GetOrdinal(columnName);

        // Only a database null maps to null; an empty string comes back as an empty string.
        return reader.IsDBNull(ordinal)
            ? null
            : reader.GetString(ordinal);
    }

    /// <summary>
    /// Same pattern as GetNullableString, used for the optional length bounds. A null bound comes
    /// back as a C# null rather than 0.
    /// </summary>
    private static int? GetNullableInt32(
        SqlDataReader reader,
        string columnName)
    {
        var ordinal =
            reader.GetOrdinal(columnName);

        // GetInt32 expects the column to hold a SQL int, so a value of another numeric type would
        // throw here instead of being converted.
        return reader.IsDBNull(ordinal)
            ? null
            : reader.GetInt32(ordinal);
    }
}
