/*
 * Optional body for AgentController.RetireAgent; a missing or null Reason reaches the repository
 * unchanged.
 */
namespace GalroZo.Server.Controllers
{
    public class RetireAgentRequest
    {
        public string? Reason { get; set; }
    }
}
