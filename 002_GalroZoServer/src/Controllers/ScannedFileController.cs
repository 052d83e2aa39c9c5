/*
 * Records files that agents have scanned and lists them per scan job. The POST stores one file and
 * returns the new scannedFileId. The two GETs take a scan job id from the route and return either
 * every scanned file or only the files with built-in PII, both through the injected
 * ScannedFileRepository. Read failures become a 500 carrying the exception text.
 */
using GalroZo.Server.Repositories;
using GalroZo.Shared.Models;
using Microsoft.AspNetCore.Mvc;

namespace GalroZo.Server.Controllers;

[ApiController]
[Route("api/scanned-files")]
public class ScannedFileController : ControllerBase
{
    private readonly ScannedFileRepository _scannedFileRepository;

    public ScannedFileController(ScannedFileRepository scannedFileRepository)
    {
        _scannedFileRepository = scannedFileRepository;
    }

    [HttpPost]
    public async Task<IActionResult> CreateScannedFile(
        CreateScannedFileRequest request,
        CancellationToken cancellationToken)
    {
        // The id the repository returns is wrapped as { scannedFileId } in the 200 body.
        var scannedFileId = await _scannedFileRepository.CreateScannedFileAsync(
            request,
            cancellationToken);

        return Ok(new { scannedFileId });
    }

    [HttpGet("{scanJobId:guid}")]
    public async Task<IActionResult> GetScannedFiles(
        Guid scanJobId,
        CancellationToken cancellationToken)
    {
        // The guid constraint checks only the format, so an all-zero id matches the route and has
        // to be refused here.
        if (scanJobId == Guid.Empty)
        {
            return BadRequest(new
            {
                message = "Scan Job ID is required."
            });
        }

        try
        {
            var result =
                await _scannedFileRepository.GetScannedFilesByScanJobIdAsync(
                    scanJobId,
                    cancellationToken);

            return Ok(result);
        }
        catch (Exception ex)
        {
            return StatusCode(
                StatusCodes.Status500InternalServerError,
                new
                {
                    message =
                        "Unable to load scanned files.",
                    detail =
                        ex.Message
                });
        }
    }

    /// <summary>
    /// Uses the same check and error handling as the action above; only the repository query
    /// changes, narrowing the list to files with built-in PII.
    /// </summary>
    [HttpGet("{scanJobId:guid}/pii")]
    public async Task<IActionResult> GetBuiltInPiiFiles(
        Guid scanJobId,
        CancellationToken cancellationToken)
    {
        if (scanJobId == Guid.Empty)
        {
            return BadRequest(new
            {
                message = "Scan Job ID is required."
            });
        }

        try
        {
            var result =
                await _scannedFileRepository.GetBuiltInPiiFilesByScanJobIdAsync(
                    scanJobId,
                    cancellationToken);

            return Ok(result);
        }
        catch (Exception ex)
        {
            return StatusCode(
                StatusCodes.Status500InternalServerError,
                new
                {
                    message = "Unable to load PII files.",
                    detail = ex.Message
                });
        }
    }
}
