/*
 * Shapes the detector package response. It holds package metadata and a list of rules, each
 * carrying a detector's identity alongside its regex, normalisation, validation, masking and
 * context settings.
 */
namespace GalroZo.Server.DTOs;

public class DetectorPackageResponse
{
    public string VersionNumber { get; set; } = string.Empty;

    public DateTime PublishedAtUtc { get; set; }

    /// <summary>
    /// RuleCount is stored separately from Rules, so nothing in this type keeps it equal to
    /// Rules.Count.
    /// </summary>
    public int RuleCount { get; set; }

    /// <summary>
    /// Starts as an empty list rather than null, so a new package with no rules serializes an empty
    /// array.
    /// </summary>
    public List<DetectorRuleResponse> Rules { get; set; } = new();
}

public class DetectorRuleResponse
{
    public Guid DetectorCatalogId { get; set; }

    public int DetectionRuleId { get; set; }

    public int PiiCategory { get; set; }

    public string DetectorCode { get; set; } = string.Empty;

    public string DetectorName { get; set; } = string.Empty;

    public string DetectorCategory { get; set; } = string.Empty;

    public string DetectorVersion { get; set; } = string.Empty;

    public string RuleCode { get; set; } = string.Empty;

    public string RegexPattern { get; set; } = string.Empty;

    public string NormalizationType { get; set; } = string.Empty;

    public string ValidationType { get; set; } = string.Empty;

    public string? ValidatorKey { get; set; }

    public string? CountryCode { get; set; }

    public string MaskingType { get; set; } = string.Empty;

    public int Priority { get; set; }

    public string RiskLevel { get; set; } = string.Empty;

    public bool IsActive { get; set; }

    public string? Description { get; set; }

    public string? Example1 { get; set; }

    public string? Example2 { get; set; }

    public string? Example3 { get; set; }

    /// <summary>
    /// The nullable bounds let a rule have no minimum or maximum length. ContextDistance below, by
    /// contrast, is a plain int that is 0 when unset.
    /// </summary>
    public int? MinimumLength { get; set; }

    public int? MaximumLength { get; set; }

    public bool AllowSpaces { get; set; }

    public bool AllowHyphen { get; set; }

    public bool AllowBrackets { get; set; }

    public bool AllowCountryCode { get; set; }

    public bool IsChecksumRequired { get; set; }

    public string? PositiveContext { get; set; }

    public string? NegativeContext { get; set; }

    public int ContextDistance { get; set; }
}
