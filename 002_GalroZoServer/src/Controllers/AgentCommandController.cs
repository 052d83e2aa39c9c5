/*
 * Queues commands for agents and carries them through to a result over HTTP. The run-scan and
 * browse actions store a command through AgentCommandRepository and answer with its new ID and a
 * Pending status. The agent side then fetches its pending command with GET {agentId}, reports
 * progress with PUT {commandId}/status and posts its output with PUT {commandId}/result. The
 * caller reads the outcome back with GET result/{commandId}. Only the two create actions and the
 * pending-command fetch consult TrialLicenseValidationService and answer 403 once the trial has
 * expired; reading results and updating status or results are not gated. Every action turns an
 * unexpected exception into a 500 whose details field holds the exception message.
 */
using GalroZo.Server.Repositories;
using GalroZo.Server.Services;
using GalroZo.Shared.Models;
using Microsoft.AspNetCore.Mvc;
using System.Text.Json;

namespace GalroZo.Server.Controllers
{
/// <summary>
/// Body of the status update; an omitted or blank Status fails the IsNullOrWhiteSpace check in
/// UpdateCommandStatus, which also covers an explicit null.
/// </summary>
public class CommandStatusRequest
{
    public string Status { get; set; } = string.Empty;
}

/// <summary>
/// Body of the result upload; ResultJson is handled as plain text and is never parsed as JSON in
/// this controller.
/// </summary>
public class CommandResultRequest
{
    public string ResultJson { get; set; } = string.Empty;
}

    [ApiController]
    [Route("api/agent-command")]
    public class AgentCommandController : ControllerBase
    {
        /// <summary>
        /// Both dependencies come from dependency injection, and the controller holds no other
        /// state, so each request is handled on its own.
        /// </summary>
        private readonly AgentCommandRepository _agentCommandRepository;
        private readonly TrialLicenseValidationService _trialLicenseValidationService;

        public AgentCommandController(
            AgentCommandRepository agentCommandRepository,
            TrialLicenseValidationService trialLicenseValidationService)
        {
            _agentCommandRepository = agentCommandRepository;
            _trialLicenseValidationService = trialLicenseValidationService;
        }

        /// <summary>
        /// Creates a ScanNow command with no payload. The empty-ID check runs first, so a malformed
        /// request gets 400 without calling the trial service. The trial check runs before the
        /// insert, so an expired trial creates no command row. The Pending status in the response
        /// is a literal written here, not read back from the stored row.
        /// </summary>
        [HttpPost("run-scan/{agentId}")]
        public async Task<IActionResult> RunScan(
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
                var trialStatus =
                    await _trialLicenseValidationService
                        .GetStatusAsync(cancellationToken);

                if (trialStatus.TrialExpired)
                {
                    return StatusCode(
                        403,
                        new
                        {
                            message = "The GalroZo trial has expired."
                        });
                }

                var commandId = await _agentCommandRepository
                    .CreateCommandAsync(
                        agentId,
                        "ScanNow");

                return Ok(new
                {
                    commandId,
                    status = "Pending",
                    message = "Scan command created successfully."
                });
            }
            catch (Exception exception)
            {
                return StatusCode(
                    500,
                    new
                    {
                        message = "The scan command could not be created.",
                        details = exception.Message
                    });
            }
        }

        /// <summary>
        /// Uses the same check order as RunScan, but the command carries the browse request,
        /// serialized to JSON, as its payload.
        /// </summary>
        [HttpPost("browse/{agentId}")]
        public async Task<IActionResult> BrowseFileSystem(
            Guid agentId,
            [FromBody] AgentFileSystemBrowseRequest request,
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
                var trialStatus =
                    await _trialLicenseValidationService
                        .GetStatusAsync(cancellationToken);

                if (trialStatus.TrialExpired)
                {
                    return StatusCode(
                        403,
                        new
                        {
                            message = "The GalroZo trial has expired."
                        });
                }

                // A missing body is replaced with a default AgentFileSystemBrowseRequest, so the
                // stored payload is the JSON of that default object rather than the text null.
                var payloadJson = JsonSerializer.Serialize(
                    request ?? new AgentFileSystemBrowseRequest());

                var commandId = await _agentCommandRepository
                    .CreateCommandAsync(
                        agentId,
                        "BrowseFileSystem",
                        payloadJson);

                return Ok(new
                {
                    commandId,
                    status = "Pending",
                    message = "Browse request created successfully."
                });
            }
            catch (Exception exception)
            {
                return StatusCode(
                    500,
                    new
                    {
                        message = "The browse request could not be created.",
                        details = exception.Message
                    });
            }
        }

        /// <summary>
        /// Not trial-gated, so results stay readable after expiry. A null from the repository
        /// becomes 404. Otherwise the response is a projection of the stored row, with ResultJson
        /// passed through as the raw string without parsing.
        /// </summary>
        [HttpGet("result/{commandId}")]
        public async Task<IActionResult> GetCommandResult(
            Guid commandId,
            CancellationToken cancellationToken)
        {
            if (commandId == Guid.Empty)
            {
                return BadRequest(new
                {
                    message = "Command ID is required."
                });
            }

            try
            {
                var command = await _agentCommandRepository
                    .GetCommandAsync(commandId, cancellationToken);

                if (command == null)
                {
                    return NotFound(new
                    {
                        message = "Command was not found."
                    });
                }

                return Ok(new
                {
                    commandId = command.CommandId,
                    agentId = command.AgentId,
                    commandType = command.CommandType,
                    status = command.Status,
                    resultJson = command.ResultJson
                });
            }
            catch (Exception exception)
            {
                return StatusCode(
                    500,
                    new
                    {
                        message = "The command result could not be loaded.",
                        details = exception.Message
                    });
            }
        }


        /// <summary>
        /// This route has a single segment, so it does not clash with GET result/{commandId}, which
        /// has two. After the trial gate, 204 No Content tells the agent nothing is queued, while
        /// 200 returns the repository's command object as is.
        /// </summary>
        [HttpGet("{agentId}")]
        public async Task<IActionResult> GetPendingCommand(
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
                var trialStatus =
                    await _trialLicenseValidationService
                        .GetStatusAsync(cancellationToken);

                if (trialStatus.TrialExpired)
                {
                    return StatusCode(
                        403,
                        new
                        {
                            message = "The GalroZo trial has expired."
                        });
                }

                var command = await _agentCommandRepository
                    .GetPendingCommandAsync(
                        agentId,
                        cancellationToken);

                if (command == null)
                {
                    return NoContent();
                }

                return Ok(command);
            }
            catch (Exception exception)
            {
                return StatusCode(
                    500,
                    new
                    {
                        message = "The pending command could not be loaded.",
                        details = exception.Message
                    });
            }
        }

        /// <summary>
        /// Any non-blank string is accepted as the status, with no list of allowed values checked
        /// here. The controller reads a false from the repository as a missing command and answers
        /// 404.
        /// </summary>
        [HttpPut("{commandId}/status")]
        public async Task<IActionResult> UpdateCommandStatus(
            Guid commandId,
            [FromBody] CommandStatusRequest request,
            CancellationToken cancellationToken)
        {
            if (commandId == Guid.Empty)
            {
                return BadRequest(new
                {
                    message = "Command ID is required."
                });
            }

            if (string.IsNullOrWhiteSpace(request.Status))
            {
                return BadRequest(new
                {
                    message = "Command status is required."
                });
            }

            try
            {
                var success = await _agentCommandRepository
                    .UpdateCommandStatusAsync(
                        commandId,
                        request.Status,
                        cancellationToken);

                if (!success)
                {
                    return NotFound(new
                    {
                        message = "Command was not found."
                    });
                }

                return Ok(new
                {
                    message = "Command status updated successfully."
                });
            }
            catch (Exception exception)
            {
                return StatusCode(
                    500,
                    new
                    {
                        message = "The command status could not be updated.",
                        details = exception.Message
                    });
            }
        }

        /// <summary>
        /// ResultJson is checked only for being non-blank and is not parsed, so any text is stored
        /// as given. As with status updates, a false from the repository becomes 404.
        /// </summary>
        [HttpPut("{commandId}/result")]
        public async Task<IActionResult> UpdateCommandResult(
            Guid commandId,
            [FromBody] CommandResultRequest request,
            CancellationToken cancellationToken)
        {
            if (commandId == Guid.Empty)
            {
                return BadRequest(new
                {
                    message = "Command ID is required."
                });
            }

            if (string.IsNullOrWhiteSpace(request.ResultJson))
            {
                return BadRequest(new
                {
                    message = "Command result is required."
                });
            }

            try
            {
                var success = await _agentCommandRepository
                    .UpdateCommandResultAsync(
                        commandId,
                        request.ResultJson,
                        cancellationToken);

                if (!success)
                {
                    return NotFound(new
                    {
                        message = "Command was not found."
                    });
                }

                return Ok(new
                {
                    message = "Command result updated successfully."
                });
            }
            catch (Exception exception)
            {
                return StatusCode(
                    500,
                    new
                    {
                        message = "The command result could not be updated.",
                        details = exception.Message
                    });
            }
        }
    }
}
