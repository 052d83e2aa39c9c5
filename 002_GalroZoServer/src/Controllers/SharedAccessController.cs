/*
 * Accepts Shared Access reports from agents and serves them back to readers. SubmitReport checks
 * the agent id and machine name, asks AgentRepository whether the agent is accepted, fills in a
 * missing scan time, then saves the report through SharedAccessRepository. Readers page through a
 * searchable per-agent summary or fetch one agent's latest scan. Bad input gets a 400 and failures
 * a 500 with the exception text; an agent that is not accepted gets a 401, and a missing scan a
 * 404.
 */
using GalroZo.Server.Repositories;
using GalroZo.Shared.Models;
using Microsoft.AspNetCore.Mvc;

namespace GalroZo.Server.Controllers;

[ApiController]
[Route("api/shared-access")]
public class SharedAccessController : ControllerBase
{
    private readonly SharedAccessRepository _sharedAccessRepository;
    /// <summary>
    /// Used only to check that an agent is accepted before its report is stored.
    /// </summary>
    private readonly AgentRepository _agentRepository;

    public SharedAccessController(
        SharedAccessRepository sharedAccessRepository,
        AgentRepository agentRepository)
    {
        _sharedAccessRepository = sharedAccessRepository;
        _agentRepository = agentRepository;
    }

    [HttpPost("report")]
    public async Task<IActionResult> SubmitReport(
        SharedAccessReportRequest request,
        CancellationToken cancellationToken)
    {
        // The field checks run before any database lookup, so a malformed report costs no query.
        if (request.AgentId == Guid.Empty)
        {
            return BadRequest(new
            {
                message = "Agent ID is required."
            });
        }

        if (string.IsNullOrWhiteSpace(request.MachineName))
        {
            return BadRequest(new
            {
                message = "Machine name is required."
            });
        }

        try
        {
            var isAcceptedAgent =
                await _agentRepository.IsAgentAcceptedAsync(
                    request.AgentId,
                    cancellationToken);

            // A report from an agent the repository does not confirm as accepted is refused before
            // anything is written.
            if (!isAcceptedAgent)
            {
                return Unauthorized(new
                {
                    message =
                        "The Agent is not active, registered or accepted by the server."
                });
            }

            // This changes the request object itself, so when the agent sent no scan time the
            // saved report carries the server's current UTC time.
            if (request.ScannedAtUtc == default)
            {
                request.ScannedAtUtc = DateTime.UtcNow;
            }

            await _sharedAccessRepository.SaveReportAsync(
                request,
                cancellationToken);

            // sharesReceived echoes the number of shares in the request; it is not read back from
            // storage.
            return Ok(new
            {
                message =
                    "Shared Access report received successfully.",
                sharesReceived =
                    request.Shares.Count
            });
        }
        catch (Exception ex)
        {
            return StatusCode(
                StatusCodes.Status500InternalServerError,
                new
                {
                    message =
                        "The Shared Access report could not be saved.",
                    detail =
                        ex.Message
                });
        }
    }

    [HttpGet("agents")]
    public async Task<IActionResult> GetAgentSummaryPage(
        [FromQuery] int pageNumber = 1,
        [FromQuery] int pageSize = 25,
        [FromQuery] string? search = null,
        CancellationToken cancellationToken = default)
    {
        // Unlike the scan history routes, bad paging is rejected rather than corrected: page 0 or
        // a pageSize of 101 gets a 400.
        if (pageNumber < 1)
        {
            return BadRequest(new
            {
                message = "Page number must be 1 or greater."
            });
        }

        if (pageSize < 1 || pageSize > 100)
        {
            return BadRequest(new
            {
                message =
                    "Page size must be between 1 and 100."
            });
        }

        try
        {
            var result =
                await _sharedAccessRepository.GetAgentSummaryPageAsync(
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
                    message =
                        "The Shared Access agent summary could not be loaded.",
                    detail =
                        ex.Message
                });
        }
    }

    [HttpGet("{agentId:guid}/latest")]
    public async Task<IActionResult> GetLatestReport(
        Guid agentId,
        CancellationToken cancellationToken)
    {
        if (agentId == Guid.Empty)
        {
            return BadRequest(new
            {
                message = "Agent ID is required."
            });
        }

        try
        {
            var result =
                await _sharedAccessRepository.GetLatestScanAsync(
                    agentId,
                    cancellationToken);

            // A null result means the agent has no stored scan, so it maps to 404 rather than an
            // empty 200.
            if (result == null)
            {
                return NotFound(new
                {
                    message =
                        "No Shared Access scan is available for this Agent."
                });
            }

            return Ok(result);
        }
        catch (Exception ex)
        {
            return StatusCode(
                StatusCodes.Status500InternalServerError,
                new
                {
                    message =
                        "The Shared Access report could not be loaded.",
                    detail =
                        ex.Message
                });
        }
    }
}
