/*
 * Reports liveness at GET api/health with a fixed Running status and the current UTC time, without
 * checking the database or any other dependency.
 */
using Microsoft.AspNetCore.Mvc;

namespace GalroZo.Server.Controllers
{
    [ApiController]
    [Route("api/health")]
    public class HealthController : ControllerBase
    {
        [HttpGet]
        public IActionResult Get()
        {
            return Ok(new
            {
                Status = "Running",
                Timestamp = DateTime.UtcNow
            });
        }
    }
}
