/*
 * Calls the measure endpoints on the base repository for MeasureDTO, with api/Measures set as the
 * inherited route. Both methods check Success and throw an ApplicationException with the response
 * body on failure. GetForEffectiveness returns a list, and Close sends an update without a result.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Shared.DTOs;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
namespace JALREVIO.Client.Repository
{
    public class MeasuresRepo : BaseRepository<MeasureDTO>, IMeasuresRepo
    {
        private const string URL = "api/Measures";

        public MeasuresRepo(IHttpService httpService)
        {
            _httpService = httpService;
            _url = URL;
        }

        public async Task<List<MeasureDTO>> GetForEffectiveness()
        {
            var httpReponse = await _httpService.Get<List<MeasureDTO>>($"{_url}/ForEffectiveness");

            if (!httpReponse.Success)
                throw new ApplicationException(await httpReponse.GetBody());

            return httpReponse.Response;
        }

        /// <summary>
        /// The id goes into the route, not the DTO; for example, id 7 with the DTO is sent as a PUT
        /// to api/Measures/7/Close.
        /// </summary>
        public async Task Close(int id, MeasureCloseDTO measureCloseDTO)
        {
            string url = $"{_url}/{id}/Close";
            var httpReponse = await _httpService.Put(url, measureCloseDTO);

            if (!httpReponse.Success)
                throw new ApplicationException(await httpReponse.GetBody());

        }
    }
}
