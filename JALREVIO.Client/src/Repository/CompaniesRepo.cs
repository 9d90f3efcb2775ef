/*
 * Client-side repository for companies. It has the CRUD calls of BaseRepository<CompanyDTO>
 * against api/Companies, plus two read-only lookups on subroutes, one for categories and one for
 * catalog areas.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JALREVIO.Client.Repository
{
    public class CompaniesRepo : BaseRepository<CompanyDTO>, ICompaniesRepo
    {
        private const string URL = "api/Companies";

        public CompaniesRepo(IHttpService httpService)
        {
            // Fills the fields that the inherited methods read, so they must be set before any
            // base call.
            _httpService = httpService;
            _url = URL;
        }
               
        /// <summary>
        /// Get all avaiable catagory ids and names
        /// </summary>
        /// <returns>List of Categories (Id, Name)</returns>
        public async Task<List<Category>> GetAllCategories()
        {
            var httpResponse= await _httpService.Get<List<Category>>(_url + "/Categories");
            return httpResponse.Response!;
        }

        public async Task<List<IncludedAreaDTO>> GetAllCatalogAreas()
        {
            // Follows the same pattern as GetAllCategories, on the CatalogAreas subroute,
            // returning IncludedAreaDTO items.
            var httpResponse = await _httpService.Get<List<IncludedAreaDTO>>(_url + "/CatalogAreas");
            return httpResponse.Response!;
        }
    }
}
