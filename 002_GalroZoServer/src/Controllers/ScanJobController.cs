/*
 * Lets agents open a scan job, report its progress and close it, and lets readers browse scan
 * history at three levels: per agent, per month for one agent, and per scan within one month. The
 * write path runs in order. A POST creates a job and returns its scanJobId, and later posts to
 * {id}/progress and {id}/complete carry that id with running counters. The history actions check
 * route values, correct bad paging input and turn repository exceptions into a 500 with the
 * exception text. The three classes at the end of the file shape the history rows.
 */
using GalroZo.Server.Repositories;
using GalroZo.Shared.Models;
using Microsoft.AspNetCore.Mvc;

namespace GalroZo.Server.Controllers;

[ApiController]
[Route("api/scan-jobs")]
public class ScanJobController : ControllerBase
{
    /// <summary>
    /// One repository handles every read and write behind these routes.
    /// </summary>
    private readonly ScanJobRepository _scanJobRepository;

    public ScanJobController(ScanJobRepository scanJobRepository)
    {
        _scanJobRepository = scanJobRepository;
    }

    [HttpPost]
    public async Task<IActionResult> CreateScanJob(
        CreateScanJobRequest request,
        CancellationToken cancellationToken)
    {
        // The new id comes back from the repository and is returned as { scanJobId }; the agent
        // needs it for the progress and complete routes.
        var scanJobId = await _scanJobRepository.CreateScanJobAsync(
            request.AgentId,
            request.AgentName,
            request.MachineName,
            request.ScanPath,
            cancellationToken);

        return Ok(new { scanJobId });
    }

    /// <summary>
    /// Progress reuses CompleteScanJobRequest and sends the same five counters as completion but no
    /// status; because of the guid route constraint, a malformed id never reaches this action.
    /// </summary>
    [HttpPost("{scanJobId:guid}/progress")]
    public async Task<IActionResult> UpdateScanProgress(
        Guid scanJobId,
        CompleteScanJobRequest request,
        CancellationToken cancellationToken)
    {
        await _scanJobRepository.UpdateScanProgressAsync(
            scanJobId,
            request.TotalFilesFound,
            request.FilesProcessed,
            request.FilesWithPii,
            request.FindingsCount,
            request.ErrorCount,
            cancellationToken);

        return Ok();
    }

    [HttpPost("{scanJobId:guid}/complete")]
    public async Task<IActionResult> CompleteScanJob(
    Guid scanJobId,
    CompleteScanJobRequest request,
    CancellationToken cancellationToken)
    {
        // Takes the same counters as progress plus request.Status, which goes last, after the
        // cancellation token, to match the repository's parameter order.
        await _scanJobRepository.CompleteScanJobAsync(
            scanJobId,
            request.TotalFilesFound,
            request.FilesProcessed,
            request.FilesWithPii,
            request.FindingsCount,
            request.ErrorCount,
            cancellationToken,
            request.Status);

        return Ok();
    }

    /// <summary>
    /// Returns a paged scan list, filtered by optional agent search text; here the page values go
    /// to the repository as received, without the correction the history actions apply.
    /// </summary>
    [HttpGet]
    public async Task<IActionResult> GetScanJobs(
    int pageNumber = 1,
    int pageSize = 25,
    string? agentSearch = null,
    CancellationToken cancellationToken = default)
    {
        try
        {
            var result =
                await _scanJobRepository.GetScanJobsAsync(
                    pageNumber,
                    pageSize,
                    agentSearch,
                    cancellationToken);

            return Ok(result);
        }
        catch (Exception ex)
        {
            return StatusCode(
                StatusCodes.Status500InternalServerError,
                new
                {
                    message =
                        "Unable to load scan history.",
                    detail =
                        ex.Message
                });
        }
    }

    [HttpGet("history/agents")]
    public async Task<IActionResult> GetAgentScanHistory(
        int pageNumber = 1,
        int pageSize = 25,
        string? search = null,
        CancellationToken cancellationToken = default)
    {
        try
        {
            // Bad paging is corrected, not rejected: pageNumber 0 becomes 1 and pageSize -5
            // becomes 25, while any value of 1 or more is kept.
            if (pageNumber < 1)
            {
                pageNumber = 1;
            }

            if (pageSize < 1)
            {
                pageSize = 25;
            }

            var result =
                await _scanJobRepository.GetAgentScanHistoryAsync(
                    pageNumber,
                    pageSize,
                    search,
                    cancellationToken);

            return Ok(result);
        }
        catch (Exception ex)
        {
            return StatusCode(
                StatusCodes.Status500InternalServerError,
                new
                {
                    message = "Unable to load agent scan history.",
                    detail = ex.Message
                });
        }
    }

    [HttpGet("history/agents/{agentId:guid}/months")]
    public async Task<IActionResult> GetAgentMonthlyScanHistory(
        Guid agentId,
        int pageNumber = 1,
        int pageSize = 25,
        CancellationToken cancellationToken = default)
    {
        try
        {
            // The guid route constraint checks only the format, so an all-zero id still reaches
            // this point and is refused with a 400.
            if (agentId == Guid.Empty)
            {
                return BadRequest(new
                {
                    message = "A valid agent ID is required."
                });
            }

            if (pageNumber < 1)
            {
                pageNumber = 1;
            }

            if (pageSize < 1)
            {
                pageSize = 25;
            }

            var result =
                await _scanJobRepository.GetAgentMonthlyScanHistoryAsync(
                    agentId,
                    pageNumber,
                    pageSize,
                    cancellationToken);

            return Ok(result);
        }
        catch (Exception ex)
        {
            return StatusCode(
                StatusCodes.Status500InternalServerError,
                new
                {
                    message = "Unable to load monthly scan history.",
                    detail = ex.Message
                });
        }
    }

    /// <summary>
    /// Lists the scans one agent ran in one calendar month, chosen by the year and month in the
    /// route.
    /// </summary>
    [HttpGet("history/agents/{agentId:guid}/months/{year:int}/{month:int}/scans")]
    public async Task<IActionResult> GetMonthlyScans(
        Guid agentId,
        int year,
        int month,
        int pageNumber = 1,
        int pageSize = 25,
        CancellationToken cancellationToken = default)
    {
        try
        {
            if (agentId == Guid.Empty)
            {
                return BadRequest(new
                {
                    message = "A valid agent ID is required."
                });
            }

            // The year must be 2000–9999 and the month 1–12, so a request to /2024/13/scans gets a
            // 400; these checks run before the paging values are corrected.
            if (year < 2000 || year > 9999)
            {
                return BadRequest(new
                {
                    message = "A valid year is required."
                });
            }

            if (month < 1 || month > 12)
            {
                return BadRequest(new
                {
                    message = "A valid month is required."
                });
            }

            if (pageNumber < 1)
            {
                pageNumber = 1;
            }

            if (pageSize < 1)
            {
                pageSize = 25;
            }

            var result =
                await _scanJobRepository.GetMonthlyScansAsync(
                    agentId,
                    year,
                    month,
                    pageNumber,
                    pageSize,
                    cancellationToken);

            return Ok(result);
        }
        catch (Exception ex)
        {
            return StatusCode(
                StatusCodes.Status500InternalServerError,
                new
                {
                    message = "Unable to load scans for the selected month.",
                    detail = ex.Message
                });
        }
    }
}

/// <summary>
/// One row of the per-agent history page: the agent's id and name, with its counts of PII files,
/// custom PII files and unprocessed files held as int.
/// </summary>
public sealed class AgentScanHistorySummary
{
    public Guid AgentId { get; set; }

    public string AgentName { get; set; } = string.Empty;

    public int PiiFiles { get; set; }

    public int CustomPiiFiles { get; set; }

    public int UnprocessedFiles { get; set; }
}

/// <summary>
/// One month of an agent's history: Year and Month pick the month, MonthDisplay holds a ready-made
/// label, and the totals are long rather than the int used per agent.
/// </summary>
public sealed class AgentMonthlyScanHistory
{
    public int Year { get; set; }

    public int Month { get; set; }

    public string MonthDisplay { get; set; } = string.Empty;

    public int Scans { get; set; }

    public long FilesProcessed { get; set; }

    public long PiiFiles { get; set; }

    public long CustomPiiFiles { get; set; }

    public long Findings { get; set; }

    public long UnprocessedFiles { get; set; }
}

/// <summary>
/// One scan within a month: the Display strings hold formatted times, while StartedOnUtc and
/// CompletedOnUtc are nullable, so a row can carry no start or end time.
/// </summary>
public sealed class MonthlyScanHistoryItem
{
    public Guid ScanJobId { get; set; }

    public string StartedDisplay { get; set; } = string.Empty;

    public string CompletedDisplay { get; set; } = string.Empty;

    public DateTime? StartedOnUtc { get; set; }

    public DateTime? CompletedOnUtc { get; set; }

    public long FilesProcessed { get; set; }

    public long PiiFiles { get; set; }

    public long Findings { get; set; }

    public long UnprocessedFiles { get; set; }
}
