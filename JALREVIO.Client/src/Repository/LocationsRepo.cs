/*
 * Calls the location endpoints on the base repository for LocationDTO. The constructor sets the
 * inherited service and base route, and each method here appends a sub-route to that base. Create
 * throws an ApplicationException carrying the body when the call fails. The three list getters
 * return the wrapper's Response as it is, without looking at Success.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Shared.DTOs;
using System.Collections.Generic;
using System.Threading.Tasks;

using System;
using JALREVIO.Shared.Entities;

namespace JALREVIO.Client.Repository
{
    public class LocationsRepo : BaseRepository<LocationDTO>, ILocationsRepo
    {
        private const string URL = "api/Locations";

        /// <summary>
        /// The constructor fills the inherited fields, and every method in this class reads them to
        /// build its request.
        /// </summary>
        public LocationsRepo(IHttpService httpService)
        {
            _httpService = httpService;
            _url = URL;
        }

        /// <summary>
        /// The item is posted to the base route api/Locations, and the LocationDTO that the server
        /// sends back is returned rather than the input.
        /// </summary>
        public async Task<LocationDTO> Create(LocationDTO dataItem)
        {
            var httpReponse = await _httpService.Post<LocationDTO, LocationDTO>(_url, dataItem);

            if (!httpReponse.Success)
                throw new ApplicationException(await httpReponse.GetBody());

            return httpReponse.Response;
        }

        public async Task<List<LocationIndexDTO>> GetIndexList()
        {
            // The route api/Locations/IndexList is built by plain concatenation onto the inherited
            // base route.
            var httpReponse = await _httpService.Get<List<LocationIndexDTO>>(_url + "/IndexList");
            var result = httpReponse.Response;
            return result;
        }

        public async Task<List<LocationSelectDTO>> GetSelectList()
        {
            var httpReponse = await _httpService.Get<List<LocationSelectDTO>>(_url + "/SelectList");

            var result = httpReponse.Response;

            return result;
        }

        public async Task<List<Category>> GetAllCategories()
        {
            var httpReponse = await _httpService.Get<List<Category>>(_url + "/Categories");

            var result = httpReponse.Response;

            return result;
        }

    }
}
