/*
 * Serves PII finding data under api/pii-findings: a POST that stores one finding, and GET
 * endpoints that drill down step by step. The steps run from agents with findings on a date, to
 * that agent's scans on that date, to the files in one scan, to the findings inside one file, plus
 * a paged list of all findings. Each action checks its identifiers, passes the work to the
 * injected PiiFindingRepository and returns its result as a 200. The GET actions turn a repository
 * exception into a 500 whose body carries a message and the exception text.
 */
using GalroZo.Server.Repositories;
using GalroZo.Shared.Models;
using Microsoft.AspNetCore.Mvc;

namespace GalroZo.Server.Controllers;

[ApiController]
[Route("api/pii-findings")]
public class PiiFindingController : ControllerBase
{
    /// <summary>
    /// Every action delegates to this repository; the controller keeps no other state.
    /// </summary>
    private readonly PiiFindingRepository _piiFindingRepository;

    public PiiFindingController(PiiFindingRepository piiFindingRepository)
    {
        _piiFindingRepository = piiFindingRepository;
    }

    /// <summary>
    /// Stores the posted finding and replies with an empty 200; there is no try/catch here, so a
    /// repository exception propagates out of the action.
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> CreateFinding(
        CreatePiiFindingRequest request,
        CancellationToken cancellationToken)
    {
        await _piiFindingRepository.CreateFindingAsync(request, cancellationToken);
        return Ok();
    }

    [HttpGet("agents-by-date")]
    public async Task<IActionResult> GetAgentsByDate(
        DateTime date,
        CancellationToken cancellationToken = default)
    {
        // A date left at its default value, 0001-01-01 00:00, is treated as not supplied and gets
        // a 400 before any query runs.
        if (date == default)
        {
            return BadRequest(new { message = "A valid date is required." });
        }

        try
        {
            var result = await _piiFindingRepository.GetAgentsWithFindingsByDateAsync(date, cancellationToken);
            return Ok(result);
        }
        catch (Exception ex)
        {
            return StatusCode(StatusCodes.Status500InternalServerError,
                new { message = "Unable to load agents with findings for the selected date.", detail = ex.Message });
        }
    }

    [HttpGet("scans-by-agent")]
    public async Task<IActionResult> GetScansByAgent(
        Guid agentId,
        DateTime date,
        CancellationToken cancellationToken = default)
    {
        // The checks run in order, so a request missing both values gets only the agent ID
        // message.
        if (agentId == Guid.Empty)
        {
            return BadRequest(new { message = "Agent ID is required." });
        }

        if (date == default)
        {
            return BadRequest(new { message = "A valid date is required." });
        }

        try
        {
            // Returns the agent's scans that have findings on the given date.
            var result = await _piiFindingRepository.GetScansWithFindingsByAgentAndDateAsync(agentId, date, cancellationToken);
            return Ok(result);
        }
        catch (Exception ex)
        {
            return StatusCode(StatusCodes.Status500InternalServerError,
                new { message = "Unable to load scans with findings for the selected Agent and date.", detail = ex.Message });
        }
    }

    [HttpGet("files-by-scan")]
    public async Task<IActionResult> GetFilesByScan(
        Guid scanJobId,
        CancellationToken cancellationToken = default)
    {
        if (scanJobId == Guid.Empty)
        {
            return BadRequest(new { message = "Scan Job ID is required." });
        }

        try
        {
            // Lists the files in this scan job that have findings.
            var result = await _piiFindingRepository.GetFilesWithFindingsByScanAsync(scanJobId, cancellationToken);
            return Ok(result);
        }
        catch (Exception ex)
        {
            return StatusCode(StatusCodes.Status500InternalServerError,
                new { message = "Unable to load files with findings for the selected scan.", detail = ex.Message });
        }
    }

    [HttpGet("details-by-file")]
    public async Task<IActionResult> GetDetailsByFile(
        Guid scanJobId,
        long scannedFileId,
        CancellationToken cancellationToken = default)
    {
        if (scanJobId == Guid.Empty)
        {
            return BadRequest(new { message = "Scan Job ID is required." });
        }

        // File ids must be positive: 0 or any negative value gets a 400.
        if (scannedFileId <= 0)
        {
            return BadRequest(new { message = "Scanned File ID is required." });
        }

        try
        {
            // The repository takes the file id first and the scan id second, the reverse of this
            // action's parameter order, so these arguments must not be swapped.
            var result = await _piiFindingRepository.GetFindingDetailsByFileAsync(scannedFileId, scanJobId, cancellationToken);
            return Ok(result);
        }
        catch (Exception ex)
        {
            return StatusCode(StatusCodes.Status500InternalServerError,
                new { message = "Unable to load PII details for the selected file.", detail = ex.Message });
        }
    }

    /// <summary>
    /// Pages through all findings, with page 1 of 25 rows as the defaults; pageNumber and pageSize
    /// reach the repository unchanged.
    /// </summary>
    [HttpGet]
    public async Task<IActionResult> GetFindings(
    int pageNumber = 1,
    int pageSize = 25,
    CancellationToken cancellationToken = default)
    {
        try
        {
            var result =
                await _piiFindingRepository.GetFindingsAsync(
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
                    message =
                        "Unable to load PII findings.",
                    detail =
                        ex.Message
                });
        }
    }
}
