/*
 * Gets an Excel export from the server and wraps it as a downloadable .xlsx file. A switch maps
 * the report name to a route under api/ExcelExports and to a base file name. The export is then
 * fetched as a byte array through the shared HTTP service. The result is a FileWrapper whose name
 * is stamped with the client's local date.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Pages.WO;
using System.Threading.Tasks;
using System;

namespace JALREVIO.Client.Repository
{
    public class ExcelExportsRepo : IExcelExportsRepo
    {
        private readonly IHttpService _httpService;
        private const string _url = "api/ExcelExports";

        public ExcelExportsRepo(IHttpService httpService)
        {
            _httpService = httpService;
        }

        /// <summary>
        /// Example: "DefectsExport" selects the route api/ExcelExports/DefectsExport/Mängelliste
        /// and yields a file named with the date prefix, such as yyyyMMdd_Mängelliste.xlsx.
        /// </summary>
        public async Task<FileWrapper> GetExcelExport(string reportName)
        {
            string controller;
            string baseFileName;

            // The report names are the names of the server's export actions.
            switch (reportName)
            {
                case "LocationsExport":
                    baseFileName = "Gebäudeliste";
                    // The base file name is sent as the last route segment, so the same value
                    // appears in the request and in the downloaded file name.
                    controller = $"api/ExcelExports/LocationsExport/{baseFileName}";
                    break;
                case "ChecklistsExport":
                    baseFileName = "Gefährdungsbeurteilungen";
                    controller = $"api/ExcelExports/ChecklistsExport/{baseFileName}";
                    break;
                case "DefectsExport":
                    baseFileName = "Mängelliste";
                    controller = $"api/ExcelExports/DefectsExport/{baseFileName}";
                    break;
                case "MeasuresExport":
                    baseFileName = "Maßnahmenliste";
                    controller = $"api/ExcelExports/MeasuresExport/{baseFileName}";
                    break;
                case "EffectivenessExport":
                    baseFileName = "Wirksamkeitskontrollen";
                    controller = $"api/ExcelExports/EffectivenessExport/{baseFileName}";
                    break;
                case "UsersExport":
                    baseFileName = "Benutzer";
                    controller = $"api/ExcelExports/UsersExport/{baseFileName}";
                    break;
                default:
                    // An unknown report name throws before any request is made, and the exception
                    // message carries that name.
                    throw new NotImplementedException(reportName);

            }

            // The body is requested as a byte array, and the wrapper's Response becomes the file
            // content unchanged.
            var response = await _httpService.Get<byte[]>(controller);

            // DateTime.Now is the client's local clock, so the date prefix follows the user's time
            // zone, not the server's.
            return new FileWrapper
            {
                Name = $"{DateTime.Now:yyyyMMdd}_{baseFileName}.xlsx",
                Mimetype = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
                Content = response.Response
            };
        }    

    }
}
