/*
 * Stores and maintains detector definitions across two SQL Server tables: a catalog row describing
 * each detector and a detection rule row holding its regex, linked by DetectorCatalogId. Listing
 * reads only the catalog, while creating, editing and enabling write both tables inside one
 * transaction per call, so a failed check or write rolls back the pair together. Each public
 * method opens its own connection from the injected factory, and no other state is shared.
 * GetCustomForEditAsync returns a request shaped like the create input, which UpdateCustomAsync
 * accepts back. Create and update share the ValidateRequest and GetPiiCategory steps, and only
 * creation derives a code with GenerateDetectorCode.
 */
using System.Data;
using System.Text.RegularExpressions;

using Microsoft.Data.SqlClient;

using GalroZo.Server.Database;
using GalroZo.Shared.Models;

namespace GalroZo.Server.Repositories;

public class DetectorCatalogRepository
{
    /// <summary>
    /// Source of a new connection for each public method; no connection is kept open between calls.
    /// </summary>
    private readonly SqlConnectionFactory _connectionFactory;

    public DetectorCatalogRepository(
        SqlConnectionFactory connectionFactory)
    {
        _connectionFactory = connectionFactory;
    }

    /// <summary>
    /// Returns every catalog row, built-in and custom, enabled or not, sorted by Category and then
    /// DetectorName. An empty table yields an empty list. Only the catalog table is read, so rule
    /// data such as the regex is not included.
    /// </summary>
    public async Task<List<DetectorCatalogItem>> GetAllAsync(
        CancellationToken cancellationToken = default)
    {
        var detectors =
            new List<DetectorCatalogItem>();

        await using var connection =
            _connectionFactory.CreateConnection();

        await connection.OpenAsync(cancellationToken);

        const string sql = @"
SELECT
    DetectorCatalogId,
    DetectorCode,
    DetectorName,
    Category,
    DetectionMethod,
    ValidatorKey,
    DefaultRiskLevel,
    IsBuiltIn,
    IsEnabled,
    Description,
    CreatedAtUtc,
    UpdatedAtUtc
FROM dbo.DetectorCatalog
ORDER BY
    Category,
    DetectorName;";

        await using var command =
            new SqlCommand(
                sql,
                connection);

        await using var reader =
            await command.ExecuteReaderAsync(
                cancellationToken);

        // Each row becomes one item. Only ValidatorKey and Description are treated as nullable, so
        // a NULL in any other selected column makes its typed getter throw and the whole call
        // fails.
        while (await reader.ReadAsync(
            cancellationToken))
        {
            detectors.Add(new DetectorCatalogItem
            {
                DetectorCatalogId =
                    reader.GetGuid(
                        reader.GetOrdinal(
                            "DetectorCatalogId")),

                DetectorCode =
                    reader.GetString(
                        reader.GetOrdinal(
                            "DetectorCode")),

                DetectorName =
                    reader.GetString(
                        reader.GetOrdinal(
                            "DetectorName")),

                Category =
                    reader.GetString(
                        reader.GetOrdinal(
                            "Category")),

                DetectionMethod =
                    reader.GetString(
                        reader.GetOrdinal(
                            "DetectionMethod")),

                ValidatorKey =
                    reader.IsDBNull(
                        reader.GetOrdinal(
                            "ValidatorKey"))
                        ? null
                        : reader.GetString(
                            reader.GetOrdinal(
                                "ValidatorKey")),

                DefaultRiskLevel =
                    reader.GetString(
                        reader.GetOrdinal(
                            "DefaultRiskLevel")),

                IsBuiltIn =
                    reader.GetBoolean(
                        reader.GetOrdinal(
                            "IsBuiltIn")),

                IsEnabled =
                    reader.GetBoolean(
                        reader.GetOrdinal(
                            "IsEnabled")),

                Description =
                    reader.IsDBNull(
                        reader.GetOrdinal(
                            "Description"))
                        ? null
                        : reader.GetString(
                            reader.GetOrdinal(
                                "Description")),

                CreatedAtUtc =
                    reader.GetDateTime(
                        reader.GetOrdinal(
                            "CreatedAtUtc")),

                UpdatedAtUtc =
                    reader.GetDateTime(
                        reader.GetOrdinal(
                            "UpdatedAtUtc"))
            });
        }

        // The list is fully built before the reader, command and connection are disposed at method
        // exit.
        return detectors;
    }

    /// <summary>
    /// Creates a custom detector as a catalog row plus a linked rule row and returns the catalog
    /// view of it. Throws ArgumentException for invalid input or a name that yields no code, and
    /// InvalidOperationException when the name or derived code is already taken.
    /// </summary>
    public async Task<DetectorCatalogItem> CreateCustomAsync(
        CreateCustomDetectorRequest request,
        CancellationToken cancellationToken = default)
    {
        // Validation runs before any connection is opened, so bad input never reaches the
        // database.
        ValidateRequest(request);

        // Name, category and risk level are trimmed before use, but the pattern is stored exactly
        // as given because whitespace can be part of a regular expression.
        var detectorName =
            request.DetectorName.Trim();

        var category =
            request.Category.Trim();

        var riskLevel =
            request.RiskLevel.Trim();

        var regexPattern =
            request.RegexPattern;

        // The code comes only from the name, e.g. "Patient ID" gives CUSTOM_PATIENT_ID. A
        // different name such as "Patient-ID" maps to the same code, and the duplicate check below
        // rejects it.
        var detectorCode =
            GenerateDetectorCode(
                detectorName);

        var detectorCatalogId =
            Guid.NewGuid();

        // Categories outside the three mapped names give 0; see GetPiiCategory.
        var piiCategory =
            GetPiiCategory(category);

        // One timestamp is shared by both rows and the returned item, so their created and updated
        // times agree exactly.
        var now =
            DateTime.UtcNow;

        await using var connection =
            _connectionFactory.CreateConnection();

        await connection.OpenAsync(cancellationToken);

        // The duplicate check and both inserts share this transaction, so a failure at any step
        // leaves neither row behind.
        await using var transaction =
            (SqlTransaction)await connection
                .BeginTransactionAsync(
                    cancellationToken);

        try
        {
            // Rejects a clash on either the derived code or the exact name; how strings compare
            // follows the database collation.
            const string duplicateCheckSql = @"
SELECT COUNT(*)
FROM dbo.DetectorCatalog
WHERE
    DetectorCode = @DetectorCode
    OR DetectorName = @DetectorName;";

            await using var duplicateCommand =
                new SqlCommand(
                    duplicateCheckSql,
                    connection,
                    transaction);

            duplicateCommand.Parameters.AddWithValue(
                "@DetectorCode",
                detectorCode);

            duplicateCommand.Parameters.AddWithValue(
                "@DetectorName",
                detectorName);

            // COUNT(*) always returns one row, so the scalar is not null here.
            var existingCount =
                Convert.ToInt32(
                    await duplicateCommand
                        .ExecuteScalarAsync(
                            cancellationToken));

            if (existingCount > 0)
            {
                throw new InvalidOperationException(
                    "A detector with the same name or code already exists.");
            }

            // Custom detectors are fixed as PatternOnly, with no validator key and IsBuiltIn 0.
            // These literals must match the values the returned item reports.
            const string catalogSql = @"
INSERT INTO dbo.DetectorCatalog
(
    DetectorCatalogId,
    DetectorCode,
    DetectorName,
    Category,
    DetectionMethod,
    ValidatorKey,
    DefaultRiskLevel,
    IsBuiltIn,
    IsEnabled,
    Description,
    DefinitionMode,
    SampleIdentifier,
    FixedPrefix,
    CharacterType,
    IdentifierLength,
    CreatedAtUtc,
    UpdatedAtUtc
)
VALUES
(
    @DetectorCatalogId,
    @DetectorCode,
    @DetectorName,
    @Category,
    'PatternOnly',
    NULL,
    @DefaultRiskLevel,
    0,
    @IsEnabled,
    @Description,
    @DefinitionMode,
    @SampleIdentifier,
    @FixedPrefix,
    @CharacterType,
    @IdentifierLength,
    @CreatedAtUtc,
    @UpdatedAtUtc
);";

            await using var catalogCommand =
                new SqlCommand(
                    catalogSql,
                    connection,
                    transaction);

            catalogCommand.Parameters.AddWithValue(
                "@DetectorCatalogId",
                detectorCatalogId);

            catalogCommand.Parameters.AddWithValue(
                "@DetectorCode",
                detectorCode);

            catalogCommand.Parameters.AddWithValue(
                "@DetectorName",
                detectorName);

            catalogCommand.Parameters.AddWithValue(
                "@Category",
                category);

            catalogCommand.Parameters.AddWithValue(
                "@DefaultRiskLevel",
                riskLevel);

            catalogCommand.Parameters.AddWithValue(
                "@IsEnabled",
                request.IsEnabled);

            // The description is generated from the name, so UpdateCustomAsync regenerates it
            // whenever the name changes.
            catalogCommand.Parameters.AddWithValue(
                "@Description",
                $"Custom detector: {detectorName}");

            // A blank definition mode falls back to Advanced, and GetCustomForEditAsync applies
            // the same default when it reads a NULL back.
            catalogCommand.Parameters.AddWithValue(
                "@DefinitionMode",
                string.IsNullOrWhiteSpace(
                    request.DefinitionMode)
                    ? "Advanced"
                    : request.DefinitionMode.Trim());

            // Blank optional text is stored as NULL rather than an empty string. The edit read
            // turns NULL back into an empty string, so a save after an edit keeps the value blank.
            catalogCommand.Parameters.AddWithValue(
                "@SampleIdentifier",
                string.IsNullOrWhiteSpace(
                    request.SampleIdentifier)
                    ? DBNull.Value
                    : request.SampleIdentifier.Trim());

            catalogCommand.Parameters.AddWithValue(
                "@FixedPrefix",
                string.IsNullOrWhiteSpace(
                    request.FixedPrefix)
                    ? DBNull.Value
                    : request.FixedPrefix.Trim());

            catalogCommand.Parameters.AddWithValue(
                "@CharacterType",
                string.IsNullOrWhiteSpace(
                    request.CharacterType)
                    ? DBNull.Value
                    : request.CharacterType.Trim());

            // Zero or negative lengths are stored as NULL. Reading NULL back gives 0, which is
            // written as NULL again on the next save.
            catalogCommand.Parameters.AddWithValue(
                "@IdentifierLength",
                request.IdentifierLength > 0
                    ? request.IdentifierLength
                    : DBNull.Value);

            catalogCommand.Parameters.AddWithValue(
                "@CreatedAtUtc",
                now);

            catalogCommand.Parameters.AddWithValue(
                "@UpdatedAtUtc",
                now);

            // The catalog row goes in first, and the rule row inserted next carries the same
            // DetectorCatalogId to tie the two together.
            await catalogCommand.ExecuteNonQueryAsync(
                cancellationToken);

            // Rule fields not taken from the request are fixed defaults: RuleCode equals the
            // catalog DetectorCode, priority is 1000, context distance is 50, and there are no
            // examples, length bounds or context words.
            const string ruleSql = @"
INSERT INTO dbo.DiscoveryDetectionRule
(
    RuleCode,
    DisplayName,
    PiiCategory,
    RegexPattern,
    NormalizationType,
    ValidationType,
    MaskingType,
    RiskLevel,
    CountryCode,
    Priority,
    IsActive,
    Description,
    CreatedOnUtc,
    LastUpdatedOnUtc,
    Example1,
    Example2,
    Example3,
    MinimumLength,
    MaximumLength,
    AllowSpaces,
    AllowHyphen,
    AllowBrackets,
    AllowCountryCode,
    IsChecksumRequired,
    PositiveContext,
    NegativeContext,
    ContextDistance,
    DetectorVersion,
    DetectorCatalogId
)
VALUES
(
    @RuleCode,
    @DisplayName,
    @PiiCategory,
    @RegexPattern,
    'None',
    'None',
    'Full',
    @RiskLevel,
    NULL,
    1000,
    @IsActive,
    @Description,
    @CreatedOnUtc,
    @LastUpdatedOnUtc,
    NULL,
    NULL,
    NULL,
    NULL,
    NULL,
    1,
    1,
    1,
    0,
    0,
    NULL,
    NULL,
    50,
    '1.0',
    @DetectorCatalogId
);";

            await using var ruleCommand =
                new SqlCommand(
                    ruleSql,
                    connection,
                    transaction);

            ruleCommand.Parameters.AddWithValue(
                "@RuleCode",
                detectorCode);

            ruleCommand.Parameters.AddWithValue(
                "@DisplayName",
                detectorName);

            ruleCommand.Parameters.AddWithValue(
                "@PiiCategory",
                piiCategory);

            ruleCommand.Parameters.AddWithValue(
                "@RegexPattern",
                regexPattern);

            ruleCommand.Parameters.AddWithValue(
                "@RiskLevel",
                riskLevel);

            // IsActive mirrors the catalog IsEnabled, and SetEnabledAsync keeps the two in step
            // afterwards.
            ruleCommand.Parameters.AddWithValue(
                "@IsActive",
                request.IsEnabled);

            ruleCommand.Parameters.AddWithValue(
                "@Description",
                $"Custom detector: {detectorName}");

            ruleCommand.Parameters.AddWithValue(
                "@CreatedOnUtc",
                now);

            ruleCommand.Parameters.AddWithValue(
                "@LastUpdatedOnUtc",
                now);

            ruleCommand.Parameters.AddWithValue(
                "@DetectorCatalogId",
                detectorCatalogId);

            await ruleCommand.ExecuteNonQueryAsync(
                cancellationToken);

            // The commit runs only after the duplicate check and both inserts have succeeded.
            await transaction.CommitAsync(
                cancellationToken);

            // The item is built from the values just written rather than re-read from the table.
            return new DetectorCatalogItem
            {
                DetectorCatalogId =
                    detectorCatalogId,

                DetectorCode =
                    detectorCode,

                DetectorName =
                    detectorName,

                Category =
                    category,

                DetectionMethod =
                    "PatternOnly",

                ValidatorKey =
                    null,

                DefaultRiskLevel =
                    riskLevel,

                IsBuiltIn =
                    false,

                IsEnabled =
                    request.IsEnabled,

                Description =
                    $"Custom detector: {detectorName}",

                CreatedAtUtc =
                    now,

                UpdatedAtUtc =
                    now
            };
        }
        catch
        {
            // Any exception, including the duplicate error thrown above, rolls back both inserts.
            // The bare throw then rethrows the original exception with its stack trace.
            await transaction.RollbackAsync(
                cancellationToken);

            throw;
        }
    }

    /// <summary>
    /// Loads a custom detector in the same shape as the create input, so a form can be filled and
    /// sent back to UpdateCustomAsync. Returns null for an empty id or when no catalog row with a
    /// rule row matches, and throws if the detector is built in.
    /// </summary>
    public async Task<CreateCustomDetectorRequest?> GetCustomForEditAsync(
        Guid detectorCatalogId,
        CancellationToken cancellationToken = default)
    {
        // An empty id returns at once without opening a connection.
        if (detectorCatalogId == Guid.Empty)
        {
            return null;
        }

        // The inner join drops a catalog row that has no rule row, so such a detector reads as not
        // found. TOP (1) keeps a single row if several rules point at one catalog entry, and no
        // ORDER BY decides which one.
        const string sql = @"
SELECT TOP (1)
    catalog.DetectorName,
    catalog.Category,
    catalog.DefaultRiskLevel,
    catalog.IsEnabled,
    catalog.IsBuiltIn,
    catalog.DefinitionMode,
    catalog.SampleIdentifier,
    catalog.FixedPrefix,
    catalog.CharacterType,
    catalog.IdentifierLength,
    ruleTable.RegexPattern
FROM dbo.DetectorCatalog AS catalog
INNER JOIN dbo.DiscoveryDetectionRule AS ruleTable
    ON ruleTable.DetectorCatalogId =
       catalog.DetectorCatalogId
WHERE
    catalog.DetectorCatalogId =
        @DetectorCatalogId;";

        await using var connection =
            _connectionFactory.CreateConnection();

        await connection.OpenAsync(cancellationToken);

        await using var command =
            new SqlCommand(
                sql,
                connection);

        command.Parameters.AddWithValue(
            "@DetectorCatalogId",
            detectorCatalogId);

        await using var reader =
            await command.ExecuteReaderAsync(
                cancellationToken);

        // No row means not found, which is reported as null rather than an error.
        if (!await reader.ReadAsync(
            cancellationToken))
        {
            return null;
        }

        // The built-in check comes before any other field is read, so a built-in detector is
        // refused with an exception rather than returned as null.
        var isBuiltIn =
            reader.GetBoolean(
                reader.GetOrdinal(
                    "IsBuiltIn"));

        if (isBuiltIn)
        {
            throw new InvalidOperationException(
                "Built-in detectors cannot be edited.");
        }

        // Nullable columns map back to the defaults that the write side turns into NULL: Advanced
        // for definition mode, empty strings for the text fields and 0 for the length.
        // RegexPattern and DefaultRiskLevel are read as non-null.
        return new CreateCustomDetectorRequest
        {
            DetectorName =
                reader.GetString(
                    reader.GetOrdinal(
                        "DetectorName")),

            Category =
                reader.GetString(
                    reader.GetOrdinal(
                        "Category")),

            RegexPattern =
                reader.GetString(
                    reader.GetOrdinal(
                        "RegexPattern")),

            RiskLevel =
                reader.GetString(
                    reader.GetOrdinal(
                        "DefaultRiskLevel")),

            IsEnabled =
                reader.GetBoolean(
                    reader.GetOrdinal(
                        "IsEnabled")),

            DefinitionMode =
                reader.IsDBNull(
                    reader.GetOrdinal(
                        "DefinitionMode"))
                    ? "Advanced"
                    : reader.GetString(
                        reader.GetOrdinal(
                            "DefinitionMode")),

            SampleIdentifier =
                reader.IsDBNull(
                    reader.GetOrdinal(
                        "SampleIdentifier"))
                    ? ""
                    : reader.GetString(
                        reader.GetOrdinal(
                            "SampleIdentifier")),

            FixedPrefix =
                reader.IsDBNull(
                    reader.GetOrdinal(
                        "FixedPrefix"))
                    ? ""
                    : reader.GetString(
                        reader.GetOrdinal(
                            "FixedPrefix")),

            CharacterType =
                reader.IsDBNull(
                    reader.GetOrdinal(
                        "CharacterType"))
                    ? ""
                    : reader.GetString(
                        reader.GetOrdinal(
                            "CharacterType")),

            IdentifierLength =
                reader.IsDBNull(
                    reader.GetOrdinal(
                        "IdentifierLength"))
                    ? 0
                    : reader.GetInt32(
                        reader.GetOrdinal(
                            "IdentifierLength"))
        };
    }

    /// <summary>
    /// Replaces the editable fields of a custom detector in both tables and returns its new catalog
    /// view. The DetectorCode is kept from creation, so renaming changes neither the code nor the
    /// rule's RuleCode.
    /// </summary>
    public async Task<DetectorCatalogItem> UpdateCustomAsync(
        Guid detectorCatalogId,
        CreateCustomDetectorRequest request,
        CancellationToken cancellationToken = default)
    {
        // The id check comes first, so an empty id fails even when the request is also invalid.
        if (detectorCatalogId == Guid.Empty)
        {
            throw new ArgumentException(
                "Detector ID is required.");
        }

        // Uses the same validation and trimming as CreateCustomAsync, done before the database is
        // touched.
        ValidateRequest(request);

        var detectorName =
            request.DetectorName.Trim();

        var category =
            request.Category.Trim();

        var riskLevel =
            request.RiskLevel.Trim();

        var regexPattern =
            request.RegexPattern;

        var piiCategory =
            GetPiiCategory(category);

        var now =
            DateTime.UtcNow;

        await using var connection =
            _connectionFactory.CreateConnection();

        await connection.OpenAsync(cancellationToken);

        await using var transaction =
            (SqlTransaction)await connection
                .BeginTransactionAsync(
                    cancellationToken);

        try
        {
            // Reads the current row inside the transaction to confirm it exists, refuse built-in
            // detectors, and keep DetectorCode and CreatedAtUtc for the returned item.
            const string existingSql = @"
SELECT
    DetectorCode,
    IsBuiltIn,
    CreatedAtUtc
FROM dbo.DetectorCatalog
WHERE DetectorCatalogId = @DetectorCatalogId;";

            await using var existingCommand =
                new SqlCommand(
                    existingSql,
                    connection,
                    transaction);

            existingCommand.Parameters.AddWithValue(
                "@DetectorCatalogId",
                detectorCatalogId);

            string detectorCode;
            bool isBuiltIn;
            DateTime createdAtUtc;

            // The reader lives in its own block so it is closed before the next command runs.
            // SqlClient allows only one open reader per connection unless multiple active result
            // sets are enabled.
            await using (var reader =
                await existingCommand.ExecuteReaderAsync(
                    cancellationToken))
            {
                if (!await reader.ReadAsync(
                    cancellationToken))
                {
                    throw new InvalidOperationException(
                        "The detector was not found.");
                }

                isBuiltIn =
                    reader.GetBoolean(
                        reader.GetOrdinal(
                            "IsBuiltIn"));

                if (isBuiltIn)
                {
                    throw new InvalidOperationException(
                        "Built-in detectors cannot be edited.");
                }

                detectorCode =
                    reader.GetString(
                        reader.GetOrdinal(
                            "DetectorCode"));

                createdAtUtc =
                    reader.GetDateTime(
                        reader.GetOrdinal(
                            "CreatedAtUtc"));
            }

            // Only the name is checked, and the detector's own row is excluded, so saving without
            // renaming succeeds. The code needs no check because it does not change.
            const string duplicateSql = @"
SELECT COUNT(*)
FROM dbo.DetectorCatalog
WHERE
    DetectorCatalogId <> @DetectorCatalogId
    AND DetectorName = @DetectorName;";

            await using var duplicateCommand =
                new SqlCommand(
                    duplicateSql,
                    connection,
                    transaction);

            duplicateCommand.Parameters.AddWithValue(
                "@DetectorCatalogId",
                detectorCatalogId);

            duplicateCommand.Parameters.AddWithValue(
                "@DetectorName",
                detectorName);

            var duplicateCount =
                Convert.ToInt32(
                    await duplicateCommand
                        .ExecuteScalarAsync(
                            cancellationToken));

            if (duplicateCount > 0)
            {
                throw new InvalidOperationException(
                    "A detector with the same name already exists.");
            }

            // The IsBuiltIn = 0 filter repeats the earlier built-in check inside the statement
            // itself, and a zero row count then aborts the whole update.
            const string catalogSql = @"
UPDATE dbo.DetectorCatalog
SET
    DetectorName = @DetectorName,
    Category = @Category,
    DefaultRiskLevel = @DefaultRiskLevel,
    IsEnabled = @IsEnabled,
    Description = @Description,
    DefinitionMode = @DefinitionMode,
    SampleIdentifier = @SampleIdentifier,
    FixedPrefix = @FixedPrefix,
    CharacterType = @CharacterType,
    IdentifierLength = @IdentifierLength,
    UpdatedAtUtc = @UpdatedAtUtc
WHERE
    DetectorCatalogId = @DetectorCatalogId
    AND IsBuiltIn = 0;";

            await using var catalogCommand =
                new SqlCommand(
                    catalogSql,
                    connection,
                    transaction);

            catalogCommand.Parameters.AddWithValue(
                "@DetectorCatalogId",
                detectorCatalogId);

            catalogCommand.Parameters.AddWithValue(
                "@DetectorName",
                detectorName);

            catalogCommand.Parameters.AddWithValue(
                "@Category",
                category);

            catalogCommand.Parameters.AddWithValue(
                "@DefaultRiskLevel",
                riskLevel);

            catalogCommand.Parameters.AddWithValue(
                "@IsEnabled",
                request.IsEnabled);

            catalogCommand.Parameters.AddWithValue(
                "@Description",
                $"Custom detector: {detectorName}");

            catalogCommand.Parameters.AddWithValue(
                "@DefinitionMode",
                string.IsNullOrWhiteSpace(
                    request.DefinitionMode)
                    ? "Advanced"
                    : request.DefinitionMode.Trim());

            catalogCommand.Parameters.AddWithValue(
                "@SampleIdentifier",
                string.IsNullOrWhiteSpace(
                    request.SampleIdentifier)
                    ? DBNull.Value
                    : request.SampleIdentifier.Trim());

            catalogCommand.Parameters.AddWithValue(
                "@FixedPrefix",
                string.IsNullOrWhiteSpace(
                    request.FixedPrefix)
                    ? DBNull.Value
                    : request.FixedPrefix.Trim());

            catalogCommand.Parameters.AddWithValue(
                "@CharacterType",
                string.IsNullOrWhiteSpace(
                    request.CharacterType)
                    ? DBNull.Value
                    : request.CharacterType.Trim());

            catalogCommand.Parameters.AddWithValue(
                "@IdentifierLength",
                request.IdentifierLength > 0
                    ? request.IdentifierLength
                    : DBNull.Value);

            catalogCommand.Parameters.AddWithValue(
                "@UpdatedAtUtc",
                now);

            var updatedRows =
                await catalogCommand
                    .ExecuteNonQueryAsync(
                        cancellationToken);

            // Zero rows means the row was removed or became built in after the read. Throwing here
            // rolls back before the rule table is touched.
            if (updatedRows == 0)
            {
                throw new InvalidOperationException(
                    "The custom detector could not be updated.");
            }

            // Updates every rule row tied to this detector. RuleCode, priority and the other fixed
            // defaults set at creation are left as they were.
            const string ruleSql = @"
UPDATE dbo.DiscoveryDetectionRule
SET
    DisplayName = @DisplayName,
    PiiCategory = @PiiCategory,
    RegexPattern = @RegexPattern,
    RiskLevel = @RiskLevel,
    IsActive = @IsActive,
    Description = @Description,
    LastUpdatedOnUtc = @LastUpdatedOnUtc
WHERE DetectorCatalogId = @DetectorCatalogId;";

            await using var ruleCommand =
                new SqlCommand(
                    ruleSql,
                    connection,
                    transaction);

            ruleCommand.Parameters.AddWithValue(
                "@DetectorCatalogId",
                detectorCatalogId);

            ruleCommand.Parameters.AddWithValue(
                "@DisplayName",
                detectorName);

            ruleCommand.Parameters.AddWithValue(
                "@PiiCategory",
                piiCategory);

            ruleCommand.Parameters.AddWithValue(
                "@RegexPattern",
                regexPattern);

            ruleCommand.Parameters.AddWithValue(
                "@RiskLevel",
                riskLevel);

            ruleCommand.Parameters.AddWithValue(
                "@IsActive",
                request.IsEnabled);

            ruleCommand.Parameters.AddWithValue(
                "@Description",
                $"Custom detector: {detectorName}");

            ruleCommand.Parameters.AddWithValue(
                "@LastUpdatedOnUtc",
                now);

            var ruleRows =
                await ruleCommand
                    .ExecuteNonQueryAsync(
                        cancellationToken);

            // A catalog row without a rule row fails here, which undoes the catalog update so the
            // two tables stay in agreement.
            if (ruleRows == 0)
            {
                throw new InvalidOperationException(
                    "The custom detector rule could not be updated.");
            }

            await transaction.CommitAsync(
                cancellationToken);

            // CreatedAtUtc comes from the stored row and UpdatedAtUtc from this call.
            // DetectionMethod, ValidatorKey and IsBuiltIn are the fixed values that custom
            // detectors are created with.
            return new DetectorCatalogItem
            {
                DetectorCatalogId =
                    detectorCatalogId,

                DetectorCode =
                    detectorCode,

                DetectorName =
                    detectorName,

                Category =
                    category,

                DetectionMethod =
                    "PatternOnly",

                ValidatorKey =
                    null,

                DefaultRiskLevel =
                    riskLevel,

                IsBuiltIn =
                    false,

                IsEnabled =
                    request.IsEnabled,

                Description =
                    $"Custom detector: {detectorName}",

                CreatedAtUtc =
                    createdAtUtc,

                UpdatedAtUtc =
                    now
            };
        }
        catch
        {
            // The catalog update is rolled back too when the duplicate check, either update or the
            // commit throws.
            await transaction.RollbackAsync(
                cancellationToken);

            throw;
        }
    }

    /// <summary>
    /// Turns a detector on or off in both tables at once. Unlike the edit paths it has no built-in
    /// check, so built-in detectors can be toggled as well.
    /// </summary>
    public async Task SetEnabledAsync(
        Guid detectorCatalogId,
        bool isEnabled,
        CancellationToken cancellationToken = default)
    {
        if (detectorCatalogId == Guid.Empty)
        {
            throw new ArgumentException(
                "Detector ID is required.",
                nameof(detectorCatalogId));
        }

        var now =
            DateTime.UtcNow;

        await using var connection =
            _connectionFactory.CreateConnection();

        await connection.OpenAsync(cancellationToken);

        await using var transaction =
            (SqlTransaction)await connection
                .BeginTransactionAsync(
                    cancellationToken);

        try
        {
            // Only IsEnabled and the timestamp change; the name, description and rule pattern are
            // left untouched.
            const string catalogSql = @"
UPDATE dbo.DetectorCatalog
SET
    IsEnabled = @IsEnabled,
    UpdatedAtUtc = @UpdatedAtUtc
WHERE DetectorCatalogId = @DetectorCatalogId;";

            await using var catalogCommand =
                new SqlCommand(
                    catalogSql,
                    connection,
                    transaction);

            catalogCommand.Parameters.AddWithValue(
                "@DetectorCatalogId",
                detectorCatalogId);

            catalogCommand.Parameters.AddWithValue(
                "@IsEnabled",
                isEnabled);

            catalogCommand.Parameters.AddWithValue(
                "@UpdatedAtUtc",
                now);

            var catalogRows =
                await catalogCommand
                    .ExecuteNonQueryAsync(
                        cancellationToken);

            // Zero rows means no catalog row has this id. The error rolls back before the rule
            // table is touched.
            if (catalogRows == 0)
            {
                throw new InvalidOperationException(
                    "The detector was not found.");
            }

            const string ruleSql = @"
UPDATE dbo.DiscoveryDetectionRule
SET
    IsActive = @IsActive,
    LastUpdatedOnUtc = @LastUpdatedOnUtc
WHERE DetectorCatalogId = @DetectorCatalogId;";

            await using var ruleCommand =
                new SqlCommand(
                    ruleSql,
                    connection,
                    transaction);

            ruleCommand.Parameters.AddWithValue(
                "@DetectorCatalogId",
                detectorCatalogId);

            ruleCommand.Parameters.AddWithValue(
                "@IsActive",
                isEnabled);

            ruleCommand.Parameters.AddWithValue(
                "@LastUpdatedOnUtc",
                now);

            var ruleRows =
                await ruleCommand
                    .ExecuteNonQueryAsync(
                        cancellationToken);

            // A detector with a catalog row but no rule row cannot be toggled, and its catalog
            // change is rolled back.
            if (ruleRows == 0)
            {
                throw new InvalidOperationException(
                    "The detector rule was not found.");
            }

            await transaction.CommitAsync(
                cancellationToken);
        }
        catch
        {
            await transaction.RollbackAsync(
                cancellationToken);

            throw;
        }
    }

    /// <summary>
    /// Checks run in order and the first failure wins, e.g. a request missing both name and pattern
    /// reports only the name. Whitespace-only values count as missing.
    /// </summary>
    private static void ValidateRequest(
        CreateCustomDetectorRequest request)
    {
        if (string.IsNullOrWhiteSpace(
            request.DetectorName))
        {
            throw new ArgumentException(
                "Detector name is required.");
        }

        if (string.IsNullOrWhiteSpace(
            request.Category))
        {
            throw new ArgumentException(
                "Detector category is required.");
        }

        if (string.IsNullOrWhiteSpace(
            request.RegexPattern))
        {
            throw new ArgumentException(
                "Detector pattern is required.");
        }

        if (string.IsNullOrWhiteSpace(
            request.RiskLevel))
        {
            throw new ArgumentException(
                "Risk level is required.");
        }

        // Constructing the Regex parses the pattern, so a malformed pattern such as an unclosed
        // group throws here. The two-second timeout bounds only matching, and nothing is matched
        // in this check. Any exception is wrapped in ArgumentException with the original kept as
        // the inner exception.
        try
        {
            _ = new Regex(
                request.RegexPattern,
                RegexOptions.None,
                TimeSpan.FromSeconds(2));
        }
        catch (Exception exception)
        {
            throw new ArgumentException(
                "The detector pattern is not a valid regular expression.",
                exception);
        }
    }

    /// <summary>
    /// Turns a name into an upper-case code of letters, digits and single underscores, prefixed
    /// with CUSTOM_. Example: " Patient  MRN-2024 " is trimmed and upper-cased to PATIENT
    /// MRN-2024, becomes PATIENT_MRN_2024, and is returned as CUSTOM_PATIENT_MRN_2024.
    /// </summary>
    private static string GenerateDetectorCode(
        string detectorName)
    {
        var normalized =
            detectorName
                .Trim()
                .ToUpperInvariant();

        var builder =
            new System.Text.StringBuilder();

        var previousWasUnderscore =
            false;

        // Each run of other characters, such as spaces or punctuation, collapses to one
        // underscore. char.IsLetterOrDigit also accepts non-ASCII letters and digits, so those are
        // kept.
        foreach (var character in normalized)
        {
            if (char.IsLetterOrDigit(character))
            {
                builder.Append(character);
                previousWasUnderscore = false;
            }
            else if (!previousWasUnderscore)
            {
                builder.Append('_');
                previousWasUnderscore = true;
            }
        }

        // Leading and trailing underscores are removed, e.g. "#ID#" gives _ID_ and then ID.
        var code =
            builder
                .ToString()
                .Trim('_');

        // A name made only of symbols, such as "!!!", reduces to an empty code and is rejected.
        if (string.IsNullOrWhiteSpace(
            code))
        {
            throw new ArgumentException(
                "Detector name could not be converted into a valid detector code.");
        }

        // The body is cut to 90 characters after the underscores are trimmed, so a code with its
        // prefix is at most 97 characters.
        if (code.Length > 90)
        {
            code =
                code.Substring(0, 90);
        }

        return $"CUSTOM_{code}";
    }

    /// <summary>
    /// Maps the category to a number by exact, case-sensitive match. Any other text, including
    /// different casing, gives 0.
    /// </summary>
    private static int GetPiiCategory(
        string category)
    {
        return category switch
        {
            "Patient Identifier" => 15,
            "Health Identifier" => 16,
            "Employee Identifier" => 17,
            _ => 0
        };
    }
}
