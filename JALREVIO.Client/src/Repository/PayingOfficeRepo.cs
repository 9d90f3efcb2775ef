/*
 * Calls the paying office endpoints on the base repository for PayingOfficeDTO, with
 * api/PayingOffice as the inherited route. Each method here issues a single GET to a sub-route and
 * returns the wrapper's Response as it is, with no Success check.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Shared.DTOs;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JALREVIO.Client.Repository
{
    public class PayingOfficeRepo : BaseRepository<PayingOfficeDTO>, IPayingOfficeRepo
    {
        private const string URL = "api/PayingOffice";

        public PayingOfficeRepo(IHttpService httpService)
        {
            _httpService = httpService;
            _url = URL;
        }

        public async Task<List<PayingOfficeListDTO>> GetList()
        {
            var httpReponse = await _httpService.Get<List<PayingOfficeListDTO>>($"{_url}/List");

            var result = httpReponse.Response;

            return result;
        }

        /// <summary>
        /// The DTO comes from the server's Empty route rather than being built on the client.
        /// </summary>
        public async Task<PayingOfficeDTO> GetEmpty()
        {
            var httpReponse = await _httpService.Get<PayingOfficeDTO>($"{_url}/Empty");

            var result = httpReponse.Response;

            return result;
        }

        /// <summary>
        /// The location id comes before the action segment; for example, 12 gives
        /// api/PayingOffice/12/ByLocation.
        /// </summary>
        public async Task<PayingOfficeDTO> GetByLocationId(int LocationId)
        {
            var httpReponse = await _httpService.Get<PayingOfficeDTO>($"{_url}/{LocationId}/ByLocation");

            var result = httpReponse.Response;

            return result;
        }

        /// <summary>
        /// This builds the route by concatenation, while the other methods here use interpolation,
        /// but both produce the same base route plus sub-route.
        /// </summary>
        public async Task<List<PayingOfficeSelectDTO>> GetSelectList() { 
        var httpReponse = await _httpService.Get<List<PayingOfficeSelectDTO>>(_url + "/SelectList");

            var result = httpReponse.Response;
            return result;
        }

    }
}
