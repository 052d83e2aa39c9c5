/*
 * Stores and returns a per-agent scan policy as an opaque JSON string through
 * AgentScanPolicyRepository. A POST saves PolicyJson together with PolicyVersion for the agent in
 * the route. A GET returns the active policy wrapped as a policyJson field, or 404 when the
 * repository returns null. Neither action catches exceptions, so repository failures go to the
 * framework's default error handling.
 */
using GalroZo.Server.Repositories;
using GalroZo.Shared.Models;
using Microsoft.AspNetCore.Mvc;

namespace GalroZo.Server.Controllers
{
    [ApiController]
    [Route("api/agent-scan-policy")]
    public class AgentScanPolicyController : ControllerBase
    {
        private readonly AgentScanPolicyRepository _repository;

        public AgentScanPolicyController(AgentScanPolicyRepository repository)
        {
            _repository = repository;
        }

        /// <summary>
        /// The 400 responses here carry a plain string body rather than the message object used
        /// elsewhere. PolicyJson is checked only for blankness and is not parsed.
        /// </summary>
        [HttpPost("{agentId:guid}")]
        public async Task<IActionResult> SavePolicy(
            Guid agentId,
            SaveAgentScanPolicyRequest request,
            CancellationToken cancellationToken)
        {
            if (agentId == Guid.Empty)
            {
                return BadRequest("Agent ID is required.");
            }

            if (string.IsNullOrWhiteSpace(request.PolicyJson))
            {
                return BadRequest("Policy data is required.");
            }

            await _repository.SavePolicyAsync(
                agentId,
                request.PolicyVersion,
                request.PolicyJson,
                cancellationToken);

            return Ok(new
            {
                message = "Scan policy saved successfully."
            });
        }

        [HttpGet("{agentId:guid}")]
        public async Task<IActionResult> GetPolicy(
            Guid agentId,
            CancellationToken cancellationToken)
        {
            var policyJson =
                await _repository.GetActivePolicyAsync(
                    agentId,
                    cancellationToken);

            if (policyJson == null)
            {
                return NotFound(new
                {
                    message = "No active scan policy found."
                });
            }

            return Ok(new
            {
                policyJson
            });
        }
    }

    public class SaveAgentScanPolicyRequest
    {
        /// <summary>
        /// Falls back to 1.0 when the body omits the field.
        /// </summary>
        public string PolicyVersion { get; set; } = "1.0";

        public string PolicyJson { get; set; } = string.Empty;
    }
}
