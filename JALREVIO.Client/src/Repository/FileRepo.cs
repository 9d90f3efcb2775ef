/*
 * Client-side access to stored files through api/File. It builds relative URLs for viewing or
 * downloading a file, fetches a file as a stream, and uploads one browser-selected file as
 * multipart form data. Stored files are addressed by their StorageLocation, which is sent as a
 * URL-encoded query value.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Shared;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.FileEntries;
using Microsoft.AspNetCore.Components.Forms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace JALREVIO.Client.Repository
{
    public class FileRepo : IFileRepo
    {
        /// <summary>
        /// Largest browser file that SendFile will read; OpenReadStream rejects files above this
        /// size.
        /// </summary>
        private const int _maxFileSize = 67108864; // 64MB
        private readonly IHttpService _httpService;
        private readonly string _url;

        public FileRepo(IHttpService httpService)
        {
            _httpService = httpService;
            _url = "api/File";
        }

        public string GetFile(FileEntry fileEntry)
        {
            // Only builds a relative URL and makes no request. Encoding keeps the location intact
            // as one query value, so "a b/c" becomes a+b%2Fc.
            return "api/File/GetFile?storageLocation=" + WebUtility.UrlEncode(fileEntry.StorageLocation);
        }

        public string GetDownloadUrl(FileEntry fileEntry)
        {
            // Uses the same encoding as GetFile, but on the GetDownload route.
            return "api/File/GetDownload?storageLocation=" + WebUtility.UrlEncode(fileEntry.StorageLocation);
        }

        /// <summary>
        /// repo-method can't throw ApplicationException, caller need to handle it
        /// </summary>
        /// <param name="fileEntry"></param>
        /// <returns>the file stream</returns>
        /// <exception cref="HttpRequestException">when unsuccessful, StatusCode holds the HTTP status</exception>
        public async Task<Stream> GetFileStream(FileEntry fileEntry)
        {
            // Reuses GetFile so that viewing and streaming request the same URL.
            var url = GetFile(fileEntry);
            return await _httpService.GetStream(url);
        }

        /// <summary>
        /// Upload a file and get the file metadata
        /// </summary>
        /// <param name="file">The file</param>
        /// <returns>The file upload result</returns>
        /// <exception cref="ApplicationException"></exception>
        public async Task<UploadResult> SendFile(IBrowserFile file)
        {

            using MultipartFormDataContent content = new();
            // Caps the read at _maxFileSize. The multipart content disposes this part when its
            // using declaration ends, after the post has completed.
            var sc = new StreamContent(file.OpenReadStream(_maxFileSize));
            sc.Headers.ContentType = new MediaTypeHeaderValue(file.ContentType);
            // The form field name is passed already quoted, and the browser's file name is sent as
            // the part's file name.
            content.Add(sc, "\"files\"",file.Name);
            var httpResponse = await _httpService.PostFile<List<UploadResult>>($"{_url}", content);
            if (!httpResponse.Success)
            {
                throw new ApplicationException(await httpResponse.GetBody());
            }
            // The server answers with a list, but only one file is sent, so the first entry is the
            // result; a null or empty list is treated as an error.
            if ((httpResponse.Response is null) || (httpResponse.Response.Count == 0))
            {
                throw new ApplicationException("Received invalid UploadResult");
            }
            return httpResponse.Response[0];

        }

    }
}
