/*
 * Reads and saves one on/off Shared Access setting per agent. GET returns the stored flag and
 * treats an agent with no stored value as disabled; POST writes the flag from the request body.
 * Neither action catches exceptions.
 */
using GalroZo.Server.Repositories;
using Microsoft.AspNetCore.Mvc;

namespace GalroZo.Server.Controllers;

[ApiController]
[Route("api/shared-access-configuration")]
public class SharedAccessConfigurationController : ControllerBase
{
    private readonly SharedAccessConfigurationRepository _repository;

    public SharedAccessConfigurationController(
        SharedAccessConfigurationRepository repository)
    {
        _repository = repository;
    }

    [HttpGet("{agentId:guid}")]
    public async Task<IActionResult> GetConfiguration(
        Guid agentId,
        CancellationToken cancellationToken)
    {
        if (agentId == Guid.Empty)
        {
            // The error body here is a plain string, not the { message } object the other
            // controllers return.
            return BadRequest("Agent ID is required.");
        }

        var isEnabled = await _repository.GetEnabledAsync(
            agentId,
            cancellationToken);

        // The repository gives a nullable bool; null, meaning no saved setting, is reported as
        // false.
        return Ok(new
        {
            agentId,
            isEnabled = isEnabled ?? false
        });
    }

    [HttpPost("{agentId:guid}")]
    public async Task<IActionResult> SaveConfiguration(
        Guid agentId,
        SaveSharedAccessConfigurationRequest request,
        CancellationToken cancellationToken)
    {
        if (agentId == Guid.Empty)
        {
            return BadRequest("Agent ID is required.");
        }

        await _repository.SaveAsync(
            agentId,
            request.IsEnabled,
            cancellationToken);

        return Ok(new
        {
            message =
                "Shared Access configuration saved successfully."
        });
    }
}

/// <summary>
/// Body for the save action; if IsEnabled is left out, it binds as false.
/// </summary>
public class SaveSharedAccessConfigurationRequest
{
    public bool IsEnabled { get; set; }
}
