/*
 * Serves all dashboard data in a single GET. It forwards the machine-list paging and sort settings
 * to DashboardRepository and returns whatever object the repository builds. Failures become a 500
 * with the exception message.
 */
using GalroZo.Server.Repositories;
using Microsoft.AspNetCore.Mvc;

namespace GalroZo.Server.Controllers
{
    [ApiController]
    [Route("api/dashboard")]
    public class DashboardController : ControllerBase
    {
        private readonly DashboardRepository _dashboardRepository;
        public DashboardController(DashboardRepository dashboardRepository)
        {
            _dashboardRepository = dashboardRepository;
        }

        /// <summary>
        /// Each query value falls back to its default when absent, so a bare GET api/dashboard
        /// behaves like machinePage=1, machinePageSize=10, machineSort=pii and
        /// machineSortDirection=desc. No range or allowed-value check happens here, so the values
        /// reach the repository unchanged.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> GetDashboard(
            [FromQuery] int machinePage = 1,
            [FromQuery] int machinePageSize = 10,
            [FromQuery] string machineSort = "pii",
            [FromQuery] string machineSortDirection = "desc",
            CancellationToken cancellationToken = default
        )
        {
            try
            {
                var dashboard = await _dashboardRepository.GetDashboardAsync(machinePage, machinePageSize, machineSort, machineSortDirection, cancellationToken);

                return Ok(dashboard);
            }
            catch (Exception exception)
            {
                return StatusCode(
                    500,
                    new
                    {
                        message = "Unable to load dashboard data.",
                        details = exception.Message
                    }
                );
            }
        }
    }
}
