/*
 * Handles the agent lifecycle on the server: registration, heartbeats, listing, retirement and
 * download of the detector package. RegisterAgent hands the request to
 * AgentRepository.RegisterOrUpdateAsync, and its IsAccepted flag decides between 200 and 401.
 * Heartbeats and package downloads succeed only while AgentRepository reports the agent as
 * updatable or accepted, and answer 401 otherwise. Each action wraps its repository work in a try
 * block that turns exceptions into a 500 carrying the exception message.
 */
using GalroZo.Server.DTOs;
using GalroZo.Server.Repositories;
using GalroZo.Shared.Models;
using Microsoft.AspNetCore.Mvc;

namespace GalroZo.Server.Controllers
{
    [ApiController]
    [Route("api/agent")]
    public class AgentController : ControllerBase
    {
        private readonly AgentRepository _agentRepository;
        private readonly DetectorPackageRepository _detectorPackageRepository;

        public AgentController(
            AgentRepository agentRepository,
            DetectorPackageRepository detectorPackageRepository)
        {
            _agentRepository = agentRepository;
            _detectorPackageRepository = detectorPackageRepository;
        }

        /// <summary>
        /// Validates in a fixed order (AgentId, AgentName, MachineName, MachineFingerprint) and
        /// returns 400 on the first failure. A request missing both name and fingerprint therefore
        /// reports only the missing name. The optional IP address, Windows user, OS and version are
        /// not checked. As an [ApiController] action, the complex request parameter binds from the
        /// JSON body.
        /// </summary>
        [HttpPost("register")]
        public async Task<IActionResult> RegisterAgent(
            AgentRegistrationRequest request,
            CancellationToken cancellationToken)
        {
            if (request.AgentId == Guid.Empty)
            {
                return BadRequest(new
                {
                    message = "Agent ID is required."
                });
            }

            if (string.IsNullOrWhiteSpace(request.AgentName))
            {
                return BadRequest(new
                {
                    message = "Agent name is required."
                });
            }

            if (string.IsNullOrWhiteSpace(request.MachineName))
            {
                return BadRequest(new
                {
                    message = "Machine name is required."
                });
            }
            if (string.IsNullOrWhiteSpace(request.MachineFingerprint))
            {
                return BadRequest(new
                {
                    message = "Machine fingerprint is required."
                });
            }
            try
            {
                var result = await _agentRepository
                    .RegisterOrUpdateAsync(
                        request,
                        cancellationToken);
                    
                // A rejected registration returns 401 with the same three fields as a success, so
                // the agent can read RegistrationStatus and Message in either case.
                if (!result.IsAccepted)
                {
                    return Unauthorized(new
                    {
                        agentId = result.AgentId,
                        registrationStatus = result.RegistrationStatus,
                        message = result.Message
                    });
                }

                return Ok(new
                {
                    agentId = result.AgentId,
                    registrationStatus = result.RegistrationStatus,
                    message = result.Message
                });

            }
            catch (Exception exception)
            {
                return StatusCode(
                    500,
                    new
                    {
                        message = "The Agent could not be registered.",
                        details = exception.Message
                    });
            }
        }

        /// <summary>
        /// The :guid route constraint keeps non-GUID segments from reaching this action, but it
        /// accepts Guid.Empty, so the explicit check below is still needed. A false from
        /// UpdateHeartbeatAsync is answered with 401, not 404, so the response does not tell an
        /// unknown ID apart from a rejected one.
        /// </summary>
        [HttpPost("{agentId:guid}/heartbeat")]
        public async Task<IActionResult> Heartbeat(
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
                var updated = await _agentRepository
                    .UpdateHeartbeatAsync(
                        agentId,
                        cancellationToken);

                if (!updated)
                {
                    return Unauthorized(new
                    {
                        message = "The Agent is not active, registered or accepted by the server."
                    });
                }

                return Ok(new
                {
                    agentId,
                    status = "Online"
                });
            }
            catch (Exception exception)
            {
                return StatusCode(
                    500,
                    new
                    {
                        message = "The Agent heartbeat could not be processed.",
                        details = exception.Message
                    });
            }
        }

        /// <summary>
        /// Returns the repository's list unchanged, with no paging or filtering at this level.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> GetAgents(
            CancellationToken cancellationToken)
        {
            try
            {
                var agents = await _agentRepository.GetAgentsAsync(cancellationToken);

                return Ok(agents);
            }
            catch (Exception ex)
            {
                return StatusCode(
                    500,
                    new
                    {
                        message = "The agents could not be loaded.",
                        details = ex.Message
                    });
            }
        }

        /// <summary>
        /// Reason is optional and may be null; it goes to the repository as given. The controller
        /// answers 404 for any false result, and the message names both an unknown agent and an
        /// already retired one as possible causes.
        /// </summary>
        [HttpPost("{agentId:guid}/retire")]
        public async Task<IActionResult> RetireAgent(
            Guid agentId,
            RetireAgentRequest request,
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
                var retired = await _agentRepository.RetireAgentAsync(
                    agentId,
                    request.Reason,
                    cancellationToken);

                if (!retired)
                {
                    return NotFound(new
                    {
                        message = "The Agent was not found or has already been retired."
                    });
                }

                return Ok(new
                {
                    agentId,
                    status = "Retired",
                    message = "The Agent was retired successfully."
                });
            }
            catch (Exception ex)
            {
                return StatusCode(
                    500,
                    new
                    {
                        message = "The Agent could not be retired.",
                        details = ex.Message
                    });
            }
        }

        /// <summary>
        /// The route has no agentId segment, so agentId binds from the query string, as in GET
        /// api/agent/detector-package?agentId=... Leaving it out gives Guid.Empty and a 400. The
        /// acceptance check runs before the package lookup, so an unaccepted agent gets 401 even
        /// when a package exists, and a 404 only ever means no published package.
        /// </summary>
        [HttpGet("detector-package")]

        public async Task<IActionResult> GetDetectorPackage(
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
                var accepted =
                    await _agentRepository.IsAgentAcceptedAsync(
                        agentId,
                        cancellationToken);

                if (!accepted)
                {
                    return Unauthorized(new
                    {
                        message = "The Agent is not active, registered or accepted by the server."
                    });
                }

                var packageResponse =
                    await _detectorPackageRepository
                        .GetLatestPublishedPackageAsync(
                            cancellationToken);

                if (packageResponse == null)
                {
                    return NotFound(new
                    {
                        message = "No published detector package is available."
                    });
                }

                return Ok(packageResponse);
            }
            catch (Exception exception)
            {
                return StatusCode(
                    500,
                    new
                    {
                        message = "The detector package could not be loaded.",
                        details = exception.Message
                    });
            }
        }
    }
}
