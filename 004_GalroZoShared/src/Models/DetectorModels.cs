/*
 * Data shapes for PII detectors: a request defining a custom detector, a detection rule with its
 * pattern and matching options, a versioned package of rules, and a catalogue entry. The only
 * logic is EffectiveRiskLevel, which prefers the rule's own RiskLevel and falls back to
 * DefaultRiskLevel.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace GalroZo.Shared.Models;

public class CreateCustomDetectorRequest
{
    public int IdentifierLength { get; set; }
    public string DetectorName { get; set; } = "";
    public string Category { get; set; } = "";
    public string RegexPattern { get; set; } = "";
    /// <summary>
    /// Unless the sender sets them, a new request is High risk, enabled and in Simple definition
    /// mode.
    /// </summary>
    public string RiskLevel { get; set; } = "High";
    public bool IsEnabled { get; set; } = true;
    public string DefinitionMode { get; set; } = "Simple";
    public string SampleIdentifier { get; set; } = "";
    public string FixedPrefix { get; set; } = "";
    public string CharacterType { get; set; } = "";
}

public class DetectionRule
{
    public int DetectionRuleId { get; set; }
    /// <summary>
    /// A plain int rather than the PiiCategory enum, so a value with no matching member passes
    /// through unchanged.
    /// </summary>
    public int PiiCategory { get; set; }

    /// <summary>
    /// Whitespace-only RiskLevel counts as unset. With RiskLevel " " and DefaultRiskLevel "Medium"
    /// the result is "Medium"; if both are blank, DefaultRiskLevel is returned as it stands.
    /// </summary>
    public string EffectiveRiskLevel =>
        !string.IsNullOrWhiteSpace(RiskLevel) ? RiskLevel : DefaultRiskLevel;

    public string? CountryCode { get; set; }
    public int Priority { get; set; }
    public Guid DetectorCatalogId { get; set; }
    public string? ValidatorKey { get; set; }
    public bool IsActive { get; set; }
    public string? Description { get; set; }
    public string? Example1 { get; set; }
    public string? Example2 { get; set; }
    public string? Example3 { get; set; }
    /// <summary>
    /// Nullable, so a missing length bound stays distinct from a bound of zero.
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
    /// <summary>
    /// Kept apart from RegexPattern, and nothing in this type builds one from the other, so it
    /// stays null until something assigns it.
    /// </summary>
    public Regex? CompiledRegex { get; set; }
    public string RuleCode { get; set; } = string.Empty;
    public string DisplayName { get; set; } = string.Empty;
    /// <summary>
    /// Starts as "1.0" when no version is given.
    /// </summary>
    public string DetectorVersion { get; set; } = "1.0";
    public string RegexPattern { get; set; } = string.Empty;
    public string NormalizationType { get; set; } = string.Empty;
    public string ValidationType { get; set; } = string.Empty;
    public string MaskingType { get; set; } = string.Empty;
    public string RiskLevel { get; set; } = string.Empty;
    public string DetectorCode { get; set; } = string.Empty;
    public string DetectorName { get; set; } = string.Empty;
    public string DetectorCategory { get; set; } = string.Empty;
    public string DefaultRiskLevel { get; set; } = string.Empty;
    public int ContextDistance { get; set; } = 50;
}

public class DetectorPackageResponse
{
    public DateTime PublishedAtUtc { get; set; }
    /// <summary>
    /// A separately stored value: nothing here derives it from Rules.Count or keeps the two in
    /// step.
    /// </summary>
    public int RuleCount { get; set; }
    public string VersionNumber { get; set; } = string.Empty;
    public List<DetectionRule> Rules { get; set; } = new List<DetectionRule>();
}

/// <summary>
/// A detector as the catalogue lists it; ValidatorKey and Description may be absent.
/// </summary>
public class DetectorCatalogItem
{
    public Guid DetectorCatalogId { get; set; }
    public string DetectorCode { get; set; } = string.Empty;
    public string DetectorName { get; set; } = string.Empty;
    public string Category { get; set; } = string.Empty;
    public string DetectionMethod { get; set; } = string.Empty;
    public string? ValidatorKey { get; set; }
    public string DefaultRiskLevel { get; set; } = string.Empty;
    /// <summary>
    /// Separates shipped detectors from ones added later, such as those made through
    /// CreateCustomDetectorRequest.
    /// </summary>
    public bool IsBuiltIn { get; set; }
    public bool IsEnabled { get; set; }
    public string? Description { get; set; }
    public DateTime CreatedAtUtc { get; set; }
    public DateTime UpdatedAtUtc { get; set; }
}
