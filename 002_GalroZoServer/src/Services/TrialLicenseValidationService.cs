/*
 * Reports whether the trial is still usable by combining two limits. The date-based status comes
 * from TrialLicenseService, and the number of scan jobs comes from the repository and is checked
 * against a fixed cap. The trial counts as expired when either the date has passed or the job
 * count reaches the cap.
 */
using GalroZo.Server.Repositories;
using GalroZo.Shared.Licensing;

namespace GalroZo.Server.Services;

public sealed class TrialLicenseValidationResult
{
    public DateTime InstalledOnUtc { get; init; }

    public DateTime ExpiresOnUtc { get; init; }

    public int TrialDays { get; init; }

    public int DaysRemaining { get; init; }

    public bool DateExpired { get; init; }

    public int JobsUsed { get; init; }

    public int JobLimit { get; init; }

    public int JobsRemaining { get; init; }

    public bool JobLimitReached { get; init; }

    public bool TrialExpired { get; init; }
}

public sealed class TrialLicenseValidationService
{
    /// <summary>
    /// Fixed number of scan jobs allowed during the trial, compared against the repository count on
    /// each call.
    /// </summary>
    private const int TrialJobLimit = 200;

    private readonly TrialLicenseRepository _trialLicenseRepository;

    public TrialLicenseValidationService(TrialLicenseRepository trialLicenseRepository)
    {
        _trialLicenseRepository = trialLicenseRepository;
    }

    public async Task<TrialLicenseValidationResult> GetStatusAsync(
        CancellationToken cancellationToken = default)
    {
        TrialLicenseStatus dateStatus = TrialLicenseService.GetStatus();
        int jobsUsed = await _trialLicenseRepository.GetScanJobCountAsync(cancellationToken);
        // The limit is reached at exactly 200 jobs, not at 201.
        bool jobLimitReached = jobsUsed >= TrialJobLimit;

        // JobsRemaining is clamped at zero, so 230 jobs used reports 0 rather than -30.
        // TrialExpired is true if either limit has been hit.
        return new TrialLicenseValidationResult
        {
            InstalledOnUtc = dateStatus.InstalledOnUtc,
            ExpiresOnUtc = dateStatus.ExpiresOnUtc,
            TrialDays = dateStatus.TrialDays,
            DaysRemaining = dateStatus.DaysRemaining,
            DateExpired = dateStatus.IsExpired,
            JobsUsed = jobsUsed,
            JobLimit = TrialJobLimit,
            JobsRemaining = Math.Max(0, TrialJobLimit - jobsUsed),
            JobLimitReached = jobLimitReached,
            TrialExpired = dateStatus.IsExpired || jobLimitReached
        };
    }
}
