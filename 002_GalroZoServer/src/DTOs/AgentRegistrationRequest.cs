/*
 * Registration data for AgentController.RegisterAgent, which requires a non-empty AgentId and a
 * non-blank AgentName, MachineName and MachineFingerprint; the nullable fields are optional.
 */
namespace GalroZo.Server.DTOs;

public class AgentRegistrationRequest
{
    public Guid AgentId { get; set; }

    public string AgentName { get; set; } = string.Empty;

    public string MachineName { get; set; } = string.Empty;

    public string MachineFingerprint { get; set; } = string.Empty;

    public string? IpAddress { get; set; }

    public string? WindowsUser { get; set; }

    public string? OperatingSystem { get; set; }

    public string? AgentVersion { get; set; }
}
