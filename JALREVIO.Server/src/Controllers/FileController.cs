using JALREVIO.Server.Data;
using JALREVIO.Server.Services;
using JALREVIO.Shared.DTOs;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.StaticFiles;
using Serilog;
using System.Net;

namespace JALREVIO.Server.Controllers;

[Route("api/[controller]")]
[ApiController]
[Authorize]
public class FileController : ControllerBase
{
    private readonly FileService _fileService;

    public FileController(IWebHostEnvironment env, IConfiguration config, ApplicationDbContext ctx)
    {
        _fileService = new FileService(ctx.TenantNo, env.ContentRootPath, config.GetValue<string>("DocumentsPath"));
    }

    /// <summary>
    /// Uploads files to staging storage (incoming)
    /// </summary>
    /// <param name="files">files to be uploaded</param>
    /// <returns>upload result</returns>
    [HttpPost]
    public async Task<ActionResult<IList<UploadResult>>> PostFile([FromForm] IEnumerable<IFormFile> files)
    {
        // Only the first file in a request is stored; each later file still gets a result entry
        // marked as exceeding the limit.
        int maxAllowedFiles = 1; // ! Minimizes the risk of DoS (Attacker could exhaust your workers/memory/connections/time). Only support Single file.
        int filesProcessed = 0;
        var resourcePath = new Uri($"{Request.Scheme}://{Request.Host}/");
        var uploadResults = new List<UploadResult>();

        foreach (var file in files)
        {
            var uploadResult = new UploadResult { DisplayFilename = file.FileName };

            if (filesProcessed < maxAllowedFiles)
            {
                // Empty files are rejected without creating anything on disk.
                if (file.Length == 0)
                {
                    Log.Error("{FileName} length is 0", uploadResult.DisplayFilename);
                    uploadResult.ErrorCode = ErrorFileUpload.LengthZero;
                }
                else
                {
                    try
                    {
                        // The staging name is derived from the display name but made unique, so
                        // two uploads of the same name do not overwrite each other.
                        uploadResult.StorageLocation = _fileService.GetIncomingLocation(uploadResult.DisplayFilename); // Unique filename on staging location
                        uploadResult.FileType = file.ContentType;
                        string storageFilePath = _fileService.GetAbsoluteFilename(uploadResult.StorageLocation);
                        // Creates missing directories first, otherwise the FileStream below would
                        // throw.
                        _fileService.EnsurePathExists(storageFilePath);

                        await using FileStream fs = new(storageFilePath, FileMode.Create);
                        await file.CopyToAsync(fs);
                        Log.Debug("{FileName} saved at {storageFilePath}", uploadResult.DisplayFilename, storageFilePath);
                        uploadResult.Uploaded = true;
                    }
                    catch (IOException ex)
                    {
                        Log.Error("{FileName} error on upload (Err: 3): {Message}", uploadResult.DisplayFilename, ex.Message);
                        uploadResult.ErrorCode = ErrorFileUpload.ErrorCode3;
                    }
                }
                // Counted even when the file was empty or failed, so a failed first file still
                // uses up the single allowed slot.
                filesProcessed++;
            }
            else
            {
                Log.Debug("{FileName} not uploaded because the request exceeded the allowed {Count} of files (Err: 4)", uploadResult.DisplayFilename, maxAllowedFiles);
                uploadResult.ErrorCode = ErrorFileUpload.MaxAllowedFilesExceeded;
            }
            uploadResults.Add(uploadResult);
        }

        // Returns 201 even if every file failed; callers must inspect each result's Uploaded and
        // ErrorCode.
        return Created(resourcePath, uploadResults);   // CreatedResult -> successful -> 201, UnauthorizedResult -> 401
    }

    /// <summary>
    /// Serve office files to the image tag(file static serving) using a generic controller
    /// </summary>
    /// <param name="storageLocation">the static storage location</param>
    /// <returns>ActionResult IActionResults https://docs.microsoft.com/en-us/aspnet/core/web-api/action-return-types?view=aspnetcore-6.0#iactionresult-type</returns>
    [HttpGet("GetFile")]
    public ActionResult GetFile(string storageLocation)
    {
        // The decoded value is used to resolve the path, while the content type below is looked up
        // from the raw parameter.
        string storageLocation2 = WebUtility.UrlDecode(storageLocation);
        // A location that does not resolve to a file path is a 400, unlike a resolvable but absent
        // file, which is a 404.
        if (!_fileService.TryGetAbsoluteFilename(storageLocation2, out string filePath)) return BadRequest();

        if (!new FileExtensionContentTypeProvider().TryGetContentType(storageLocation, out string? mimeType)) // get mimetype
        {
            // Unknown extensions are sent as generic binary so the browser downloads rather than
            // renders them.
            mimeType = "application/octet-stream"; // set forced download by the browser
        }

        Log.Debug("Trying to serve local file {previewUrl}", filePath);
        if (!System.IO.File.Exists(filePath))
        {
            return NotFound();
        }
        // Passing a download name makes the response carry a Content-Disposition attachment
        // header.
        return PhysicalFile(filePath, mimeType, Path.GetFileName(filePath));
    }

    /// <summary>
    /// Serve office files to the image tag(file static serving) using a generic controller
    /// </summary>
    /// <param name="storageLocation">the static storage location</param>
    /// <returns>ActionResult IActionResults https://docs.microsoft.com/en-us/aspnet/core/web-api/action-return-types?view=aspnetcore-6.0#iactionresult-type</returns>
    [Authorize(AuthenticationSchemes = "DownloadTicket")] // ! PRIVILEDGED ENDPOINT - downloading with download scheme
    [HttpGet("GetDownload")]
    public ActionResult GetDownload(string storageLocation)
    {
        string storageLocation2 = WebUtility.UrlDecode(storageLocation);
        if (!_fileService.TryGetAbsoluteFilename(storageLocation2, out string filePath)) return BadRequest();

        if (!new FileExtensionContentTypeProvider().TryGetContentType(storageLocation, out string? mimeType)) // get mimetype
        {
            mimeType = "application/octet-stream"; // set forced download by the browser
        }

        Log.Debug("Trying to serve for download local file {previewUrl}", filePath);
        if (!System.IO.File.Exists(filePath))
        {
            return NotFound();
        }
        return PhysicalFile(filePath, mimeType, Path.GetFileName(filePath));
    }

}
