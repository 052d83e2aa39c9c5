/*
 * Exposes the detector catalogue. It lists every detector, loads a custom detector for editing,
 * creates and updates custom detectors, and switches a detector on or off. All the work is done by
 * DetectorCatalogRepository; the controller only rejects an empty ID and translates exception
 * types into HTTP codes. For the custom-detector actions, ArgumentException maps to 400 and
 * InvalidOperationException to 409. In SetEnabled, InvalidOperationException maps to 404 instead.
 * Any other exception becomes a 500 with its message. Catch clauses are tried in order, so the
 * specific types must stay above the general Exception clause.
 */
using GalroZo.Server.Repositories;
using GalroZo.Shared.Models;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading;
using System.Threading.Tasks;


namespace GalroZo.Server.Controllers
{
    [ApiController]
    [Route("api/detectors")]
    public class DetectorCatalogController : ControllerBase
    {
        private readonly DetectorCatalogRepository _repository;

        public DetectorCatalogController(DetectorCatalogRepository repository)
        {
            _repository = repository;
        }

        /// <summary>
        /// Returns the repository's list as is, without filtering enabled or custom detectors at
        /// this level.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> GetAll(
            CancellationToken cancellationToken)
        {
            try
            {
                var detectors = await _repository.GetAllAsync(cancellationToken);

                return Ok(detectors);
            }
            catch (Exception exception)
            {
                return StatusCode(
                    500,
                    new
                    {
                        message = "Detector catalogue could not be loaded.",
                        details = exception.Message
                    });
            }
        }

        /// <summary>
        /// Besides success there are three outcomes: a null from the repository means 404, an
        /// InvalidOperationException means 409 with its own message passed through, and anything
        /// else means 500.
        /// </summary>
        [HttpGet("custom/{detectorCatalogId:guid}")]
        public async Task<IActionResult> GetCustomForEdit(
            Guid detectorCatalogId,
            CancellationToken cancellationToken)
        {
            if (detectorCatalogId == Guid.Empty)
            {
                return BadRequest(new
                {
                    message = "Detector ID is required."
                });
            }

            try
            {
                var result = await _repository.GetCustomForEditAsync(
                    detectorCatalogId,
                    cancellationToken);

                if (result == null)
                {
                    return NotFound(new
                    {
                        message = "Custom detector was not found."
                    });
                }

                return Ok(result);
            }
            catch (InvalidOperationException exception)
            {
                return Conflict(new
                {
                    message = exception.Message
                });
            }
            catch (Exception exception)
            {
                return StatusCode(
                    500,
                    new
                    {
                        message = "Custom detector could not be loaded.",
                        details = exception.Message
                    });
            }
        }

        /// <summary>
        /// Validation is left to the repository. An ArgumentException it throws becomes 400 and an
        /// InvalidOperationException becomes 409, each with the exception message as the body.
        /// Derived types follow their base, so an ArgumentNullException also maps to 400. The
        /// created object is returned with 200, not 201.
        /// </summary>
        [HttpPost("custom")]
        public async Task<IActionResult> CreateCustom(
            [FromBody] CreateCustomDetectorRequest request,
            CancellationToken cancellationToken)
        {
            try
            {
                var created = await _repository.CreateCustomAsync(
                    request,
                    cancellationToken);

                return Ok(created);
            }
            catch (ArgumentException exception)
            {
                return BadRequest(new
                {
                    message = exception.Message
                });
            }
            catch (InvalidOperationException exception)
            {
                return Conflict(new
                {
                    message = exception.Message
                });
            }
            catch (Exception exception)
            {
                return StatusCode(
                    500,
                    new
                    {
                        message = "Custom detector could not be created.",
                        details = exception.Message
                    });
            }
        }

        /// <summary>
        /// Takes the same request type as CreateCustom, with the target ID from the route, and maps
        /// exceptions the same way. The repository's returned object goes back with 200.
        /// </summary>
        [HttpPut("custom/{detectorCatalogId:guid}")]
        public async Task<IActionResult> UpdateCustom(
            Guid detectorCatalogId,
            [FromBody] CreateCustomDetectorRequest request,
            CancellationToken cancellationToken)
        {
            if (detectorCatalogId == Guid.Empty)
            {
                return BadRequest(new
                {
                    message = "Detector ID is required."
                });
            }

            try
            {
                var updated = await _repository.UpdateCustomAsync(
                    detectorCatalogId,
                    request,
                    cancellationToken);

                return Ok(updated);
            }
            catch (ArgumentException exception)
            {
                return BadRequest(new
                {
                    message = exception.Message
                });
            }
            catch (InvalidOperationException exception)
            {
                return Conflict(new
                {
                    message = exception.Message
                });
            }
            catch (Exception exception)
            {
                return StatusCode(
                    500,
                    new
                    {
                        message = "Custom detector could not be updated.",
                        details = exception.Message
                    });
            }
        }

        /// <summary>
        /// Unlike the custom-detector actions, an InvalidOperationException here is answered with
        /// 404 rather than 409.
        /// </summary>
        [HttpPut("{detectorCatalogId:guid}/enabled")]
        public async Task<IActionResult> SetEnabled(
            Guid detectorCatalogId,
            [FromBody] SetDetectorEnabledRequest request,
            CancellationToken cancellationToken)
        {
            if (detectorCatalogId == Guid.Empty)
            {
                return BadRequest(new
                {
                    message = "Detector ID is required."
                });
            }

            try
            {
                await _repository.SetEnabledAsync(
                    detectorCatalogId,
                    request.IsEnabled,
                    cancellationToken);

                // Echoes the ID and the requested IsEnabled value, and picks the message from that
                // flag. The state is not read back from the repository.
                return Ok(new
                {
                    detectorCatalogId,
                    request.IsEnabled,
                    message = request.IsEnabled
                        ? "Detector enabled successfully."
                        : "Detector disabled successfully."
                });
            }
            catch (ArgumentException exception)
            {
                return BadRequest(new
                {
                    message = exception.Message
                });
            }
            catch (InvalidOperationException exception)
            {
                return NotFound(new
                {
                    message = exception.Message
                });
            }
            catch (Exception exception)
            {
                return StatusCode(
                    500,
                    new
                    {
                        message = "Detector status could not be updated.",
                        details = exception.Message
                    });
            }
        }
    }
    /// <summary>
    /// A body that omits IsEnabled binds to false, so such a request disables the detector.
    /// </summary>
    public class SetDetectorEnabledRequest
    {
        public bool IsEnabled { get; set; }
    }
}
