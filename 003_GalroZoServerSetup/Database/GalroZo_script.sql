-- GalroZo database schema. The setup runs this once, in a new database; batches are split on GO.

CREATE TABLE dbo.Agents
(
    AgentId UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    AgentName NVARCHAR(200) NOT NULL,
    MachineName NVARCHAR(200) NOT NULL,
    MachineFingerprint NVARCHAR(200) NOT NULL,
    IpAddress NVARCHAR(100) NULL,
    WindowsUser NVARCHAR(200) NULL,
    OperatingSystem NVARCHAR(200) NULL,
    AgentVersion NVARCHAR(50) NULL,
    RegistrationStatus NVARCHAR(30) NOT NULL,
    IsActive BIT NOT NULL,
    RegisteredAtUtc DATETIME2 NOT NULL,
    LastSeenAtUtc DATETIME2 NULL,
    RetiredAtUtc DATETIME2 NULL,
    RetiredReason NVARCHAR(500) NULL
);
GO

CREATE TABLE dbo.AgentCommands
(
    CommandId UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    AgentId UNIQUEIDENTIFIER NOT NULL,
    CommandType NVARCHAR(50) NOT NULL,
    Status NVARCHAR(30) NOT NULL,
    CreatedAtUtc DATETIME2 NOT NULL,
    CompletedAtUtc DATETIME2 NULL,
    RequestJson NVARCHAR(MAX) NULL,
    ResultJson NVARCHAR(MAX) NULL
);
GO

CREATE TABLE dbo.AgentScanPolicies
(
    AgentScanPolicyId UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    AgentId UNIQUEIDENTIFIER NOT NULL,
    PolicyVersion NVARCHAR(20) NOT NULL,
    PolicyJson NVARCHAR(MAX) NOT NULL,
    IsActive BIT NOT NULL,
    CreatedAtUtc DATETIME2 NOT NULL
);
GO

CREATE TABLE dbo.DiscoveryNormalizationType
(
    NormalizationType NVARCHAR(50) NOT NULL PRIMARY KEY
);
GO

CREATE TABLE dbo.DiscoveryValidationType
(
    ValidationType NVARCHAR(50) NOT NULL PRIMARY KEY
);
GO

CREATE TABLE dbo.DiscoveryMaskingType
(
    MaskingType NVARCHAR(50) NOT NULL PRIMARY KEY
);
GO

CREATE TABLE dbo.DetectorCatalog
(
    DetectorCatalogId UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    DetectorCode NVARCHAR(100) NOT NULL UNIQUE,
    DetectorName NVARCHAR(200) NOT NULL UNIQUE,
    Category NVARCHAR(100) NOT NULL,
    DetectionMethod NVARCHAR(50) NOT NULL,
    ValidatorKey NVARCHAR(100) NULL,
    DefaultRiskLevel NVARCHAR(30) NOT NULL,
    IsBuiltIn BIT NOT NULL,
    IsEnabled BIT NOT NULL,
    Description NVARCHAR(1000) NULL,
    DefinitionMode NVARCHAR(30) NULL,
    SampleIdentifier NVARCHAR(200) NULL,
    FixedPrefix NVARCHAR(100) NULL,
    CharacterType NVARCHAR(50) NULL,
    IdentifierLength INT NULL,
    CreatedAtUtc DATETIME2 NOT NULL,
    UpdatedAtUtc DATETIME2 NOT NULL
);
GO

CREATE TABLE dbo.DiscoveryDetectionRule
(
    DetectionRuleId INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    DetectorCatalogId UNIQUEIDENTIFIER NOT NULL REFERENCES dbo.DetectorCatalog (DetectorCatalogId),
    RuleCode NVARCHAR(100) NOT NULL,
    DisplayName NVARCHAR(200) NOT NULL,
    PiiCategory INT NOT NULL,
    RegexPattern NVARCHAR(MAX) NOT NULL,
    NormalizationType NVARCHAR(50) NOT NULL REFERENCES dbo.DiscoveryNormalizationType (NormalizationType),
    ValidationType NVARCHAR(50) NOT NULL REFERENCES dbo.DiscoveryValidationType (ValidationType),
    MaskingType NVARCHAR(50) NOT NULL REFERENCES dbo.DiscoveryMaskingType (MaskingType),
    RiskLevel NVARCHAR(30) NULL,
    CountryCode NVARCHAR(10) NULL,
    Priority INT NOT NULL,
    IsActive BIT NOT NULL,
    Description NVARCHAR(1000) NULL,
    Example1 NVARCHAR(200) NULL,
    Example2 NVARCHAR(200) NULL,
    Example3 NVARCHAR(200) NULL,
    MinimumLength INT NULL,
    MaximumLength INT NULL,
    AllowSpaces BIT NOT NULL,
    AllowHyphen BIT NOT NULL,
    AllowBrackets BIT NOT NULL,
    AllowCountryCode BIT NOT NULL,
    IsChecksumRequired BIT NOT NULL,
    PositiveContext NVARCHAR(1000) NULL,
    NegativeContext NVARCHAR(1000) NULL,
    ContextDistance INT NOT NULL,
    DetectorVersion NVARCHAR(20) NOT NULL,
    CreatedOnUtc DATETIME2 NOT NULL,
    LastUpdatedOnUtc DATETIME2 NOT NULL
);
GO

CREATE TABLE dbo.DetectorPackages
(
    DetectorPackageId UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    VersionNumber NVARCHAR(20) NOT NULL,
    RuleCount INT NOT NULL,
    PackageStatus NVARCHAR(30) NOT NULL,
    PublishedAtUtc DATETIME2 NOT NULL,
    CreatedAtUtc DATETIME2 NOT NULL
);
GO

CREATE TABLE dbo.DiscoveryScanJob
(
    ScanJobId UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    AgentId UNIQUEIDENTIFIER NOT NULL,
    AgentName NVARCHAR(200) NOT NULL,
    MachineName NVARCHAR(200) NOT NULL,
    ScanPath NVARCHAR(2000) NOT NULL,
    Status NVARCHAR(30) NOT NULL,
    CreatedOnUtc DATETIME2 NOT NULL,
    StartedOnUtc DATETIME2 NULL,
    CompletedOnUtc DATETIME2 NULL,
    LastUpdatedOnUtc DATETIME2 NOT NULL,
    TotalFilesFound BIGINT NOT NULL DEFAULT 0,
    FilesProcessed BIGINT NOT NULL DEFAULT 0,
    FilesWithPii BIGINT NOT NULL DEFAULT 0,
    FindingsCount BIGINT NOT NULL DEFAULT 0,
    ErrorCount BIGINT NOT NULL DEFAULT 0
);
GO

CREATE TABLE dbo.DiscoveryScannedFile
(
    ScannedFileId BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ScanJobId UNIQUEIDENTIFIER NOT NULL REFERENCES dbo.DiscoveryScanJob (ScanJobId),
    FileName NVARCHAR(500) NOT NULL,
    FilePath NVARCHAR(2000) NOT NULL,
    FileExtension NVARCHAR(20) NOT NULL,
    FileSizeBytes BIGINT NOT NULL,
    LastModifiedOnUtc DATETIME2 NULL,
    ProcessingStatus NVARCHAR(30) NOT NULL,
    ExtractedTextLength INT NOT NULL,
    FindingsCount INT NOT NULL,
    ErrorMessage NVARCHAR(2000) NULL,
    ProcessedOnUtc DATETIME2 NOT NULL
);
GO

CREATE TABLE dbo.DiscoveryPiiFinding
(
    FindingId UNIQUEIDENTIFIER NOT NULL DEFAULT (NEWID()) PRIMARY KEY,
    ScanJobId UNIQUEIDENTIFIER NOT NULL REFERENCES dbo.DiscoveryScanJob (ScanJobId),
    ScannedFileId BIGINT NOT NULL REFERENCES dbo.DiscoveryScannedFile (ScannedFileId),
    DetectorCatalogId UNIQUEIDENTIFIER NULL,
    PiiCategory INT NULL,
    DisplayName NVARCHAR(200) NOT NULL,
    MaskedValue NVARCHAR(1000) NULL,
    Location NVARCHAR(500) NULL,
    RiskLevel NVARCHAR(30) NOT NULL,
    StartIndex INT NULL,
    MatchLength INT NULL,
    CreatedOnUtc DATETIME2 NOT NULL
);
GO

CREATE TABLE dbo.SharedAccessConfiguration
(
    SharedAccessConfigurationId UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    AgentId UNIQUEIDENTIFIER NOT NULL UNIQUE,
    IsEnabled BIT NOT NULL,
    CreatedAtUtc DATETIME2 NOT NULL,
    UpdatedAtUtc DATETIME2 NOT NULL
);
GO

CREATE TABLE dbo.SharedAccessScan
(
    SharedAccessScanId UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    AgentId UNIQUEIDENTIFIER NOT NULL,
    MachineName NVARCHAR(200) NOT NULL,
    ScannedAtUtc DATETIME2 NOT NULL,
    ReceivedAtUtc DATETIME2 NOT NULL
);
GO

CREATE TABLE dbo.SharedAccessShare
(
    SharedAccessShareId UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    SharedAccessScanId UNIQUEIDENTIFIER NOT NULL REFERENCES dbo.SharedAccessScan (SharedAccessScanId),
    ShareName NVARCHAR(260) NOT NULL,
    LocalPath NVARCHAR(2000) NOT NULL,
    UncPath NVARCHAR(2000) NOT NULL
);
GO

CREATE TABLE dbo.SharedAccessEffectivePermission
(
    SharedAccessEffectivePermissionId UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    SharedAccessShareId UNIQUEIDENTIFIER NOT NULL REFERENCES dbo.SharedAccessShare (SharedAccessShareId),
    PrincipalName NVARCHAR(256) NOT NULL,
    PrincipalSid NVARCHAR(200) NOT NULL,
    PrincipalType NVARCHAR(50) NOT NULL,
    SharePermission NVARCHAR(100) NOT NULL,
    NtfsPermission NVARCHAR(200) NOT NULL,
    EffectiveAccess NVARCHAR(200) NOT NULL,
    HasShareDeny BIT NOT NULL,
    HasNtfsDeny BIT NOT NULL
);
GO

-- Tables that the setup requires and that no query reads yet: a key and the columns their
-- names imply.
CREATE TABLE dbo.DiscoveryAgent
(
    AgentId UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    AgentName NVARCHAR(200) NOT NULL,
    MachineName NVARCHAR(200) NOT NULL
);
GO

CREATE TABLE dbo.DetectionRules
(
    DetectionRuleId INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    DetectorCatalogId UNIQUEIDENTIFIER NOT NULL,
    RegexPattern NVARCHAR(MAX) NOT NULL
);
GO

CREATE TABLE dbo.DetectorVersions
(
    DetectorVersionId INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    DetectorCatalogId UNIQUEIDENTIFIER NOT NULL,
    VersionNumber NVARCHAR(20) NOT NULL
);
GO

CREATE TABLE dbo.DiscoveryScanError
(
    ScanErrorId BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ScanJobId UNIQUEIDENTIFIER NOT NULL,
    FilePath NVARCHAR(2000) NULL,
    ErrorMessage NVARCHAR(2000) NOT NULL
);
GO

CREATE TABLE dbo.FilesProcessed
(
    FileProcessedId BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ScanJobId UNIQUEIDENTIFIER NOT NULL,
    FilePath NVARCHAR(2000) NOT NULL
);
GO

CREATE TABLE dbo.ScanExceptions
(
    ScanExceptionId BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ScanJobId UNIQUEIDENTIFIER NOT NULL,
    ExceptionMessage NVARCHAR(2000) NOT NULL
);
GO

CREATE TABLE dbo.ScanSessions
(
    ScanSessionId UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    AgentId UNIQUEIDENTIFIER NOT NULL,
    StartedOnUtc DATETIME2 NOT NULL,
    EndedOnUtc DATETIME2 NULL
);
GO

CREATE TABLE dbo.ScanSummary
(
    ScanSummaryId BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ScanJobId UNIQUEIDENTIFIER NOT NULL,
    FilesProcessed BIGINT NOT NULL,
    FindingsCount BIGINT NOT NULL
);
GO
