/*
 * Reports the trial licence status by combining the date-based status from TrialLicenseService
 * with the count of scan jobs created, measured against a fixed limit. Scanning is flagged as
 * blocked when the trial has expired or when the job count has reached the limit.
 */
using GalroZo.Server.Repositories;
using GalroZo.Shared.Licensing;
using Microsoft.AspNetCore.Mvc;

namespace GalroZo.Server.Controllers;

[ApiController]
[Route("api/license/trial-status")]
public class TrialLicenseController : ControllerBase
{
    /// <summary>
    /// The number of scan jobs the trial allows; the limit counts as reached at exactly 200.
    /// </summary>
    private const int TrialJobLimit = 200;

    private readonly TrialLicenseRepository _trialLicenseRepository;

    public TrialLicenseController(
        TrialLicenseRepository trialLicenseRepository)
    {
        _trialLicenseRepository = trialLicenseRepository;
    }

    [HttpGet]
    public async Task<IActionResult> Get(
        CancellationToken cancellationToken)
    {
        var dateStatus =
            TrialLicenseService.GetStatus();

        var scanJobCount =
            await _trialLicenseRepository
                .GetScanJobCountAsync(cancellationToken);

        var isLimitReached =
            scanJobCount >= TrialJobLimit;

        // Either condition alone blocks scanning: an unexpired trial with 200 jobs is blocked, and
        // so is an expired one with 3.
        var blocksScanning =
            dateStatus.IsExpired ||
            isLimitReached;

        // scanJobsRemaining never goes below zero: 150 jobs gives 50, and 230 gives 0 rather than
        // -30.
        return Ok(
            new
            {
                installedOnUtc =
                    dateStatus.InstalledOnUtc,

                expiresOnUtc =
                    dateStatus.ExpiresOnUtc,

                trialDays =
                    dateStatus.TrialDays,

                daysRemaining =
                    dateStatus.DaysRemaining,

                isExpired =
                    dateStatus.IsExpired,

                scanJobsCreated =
                    scanJobCount,

                scanJobsAllowed =
                    TrialJobLimit,

                scanJobsRemaining =
                    Math.Max(
                        0,
                        TrialJobLimit - scanJobCount),

                isScanJobLimitReached =
                    isLimitReached,

                blocksScanning =
                    blocksScanning
            });
    }
}
