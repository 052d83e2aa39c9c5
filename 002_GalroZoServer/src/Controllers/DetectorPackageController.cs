/*
 * Returns the latest published detector package from DetectorPackageRepository. It answers 404
 * when there is none and 500 with the exception message on failure. It makes the same repository
 * call as AgentController's detector-package action, but takes no agent ID and runs no acceptance
 * check.
 */
using GalroZo.Server.Repositories;
using GalroZo.Shared.Models;
using Microsoft.AspNetCore.Mvc;

namespace GalroZo.Server.Controllers
{
    [ApiController]
    [Route("api/detector-package")]
    public class DetectorPackageController : ControllerBase
    {
        private readonly DetectorPackageRepository _repository;

        public DetectorPackageController(
            DetectorPackageRepository repository)
        {
            _repository = repository;
        }

        /// <summary>
        /// GET api/detector-package/latest takes no parameters, and the package object is returned
        /// exactly as the repository produces it.
        /// </summary>
        [HttpGet("latest")]
        public async Task<IActionResult> GetLatestPackage(
            CancellationToken cancellationToken)
        {
            try
            {
                var package =
                    await _repository.GetLatestPublishedPackageAsync(
                        cancellationToken);

                if (package == null)
                {
                    return NotFound(new
                    {
                        message = "No published detector package found."
                    });
                }

                return Ok(package);
            }
            catch (Exception exception)
            {
                return StatusCode(
                    500,
                    new
                    {
                        message = "Detector package could not be loaded.",
                        details = exception.Message
                    });
            }
        }
    }
}
