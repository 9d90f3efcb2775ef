/*
 * Client-side repository for checklists. It inherits the CRUD calls of
 * BaseRepository<ChecklistDTO> against api/Checklists and adds calls for list rows, scopes,
 * closing a checklist, and reading or saving its checkpoints, either whole or for one sub-area.
 * The constructor must fill the inherited _httpService and _url fields, because every base and
 * added method builds its request from them.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JALREVIO.Client.Repository
{
    public class ChecklistsRepo : BaseRepository<ChecklistDTO>, IChecklistsRepo
    {
        private const string URL = "api/Checklists";

        /// <summary>
        /// Sets the protected base fields, so GetById(5) then requests api/Checklists/5.
        /// </summary>
        public ChecklistsRepo(IHttpService httpService)
        {
            _httpService = httpService;
            _url = URL;
        }

        
        /// <summary>
        /// Reads the list rows from api/Checklists/List into ChecklistListDTO items.
        /// </summary>
        public async Task<List<ChecklistListDTO>> GetList()
        {
            var httpResponse = await _httpService.Get<List<ChecklistListDTO>>(_url+"/List");
            return httpResponse.Response!;
        }

        public async Task<List<AreaScope>> GetScopes()
        {
            var httpResponse = await _httpService.Get<List<AreaScope>>(_url + "/Scopes");
            return httpResponse.Response!;
        }

        /// <summary>
        /// Closes the checklist for review
        /// </summary>
        /// <param name="id">Id of the checklist</param>
        /// <exception cref="ApplicationException"></exception>
        public async Task<int> Close(int id)
        {
            // The id goes both into the path and, through Put<int, int>, into the body. When the
            // call succeeds, the int read back from the response is returned; a failure raises
            // ApplicationException with the server's body text.
            var url = $"{_url}/{id}/Close";
            var httpResponse = await _httpService.Put<int, int>(url, id);
            if (!httpResponse.Success)
            {
                throw new ApplicationException(await httpResponse.GetBody());
            }
            else
            {
                return httpResponse.Response;
            }
        }

        public async Task<ChecklistDTO> GetCheckpoints(int id)
        {
            // Checkpoints use their own route, api/Checklists/Checkpoints/{id}, which is separate
            // from the plain GetById route.
            var url = $"{_url}/Checkpoints/{id}";
            var httpResponse = await _httpService.Get<ChecklistDTO>(url);
            if (!httpResponse.Success)
            {
                throw new ApplicationException(await httpResponse.GetBody());
            }
            return httpResponse.Response!;
        }

        public async Task UpdateCheckpoints(ChecklistDTO dataItem)
        {
            // Saves to the same Checkpoints route that GetCheckpoints reads, keyed by the DTO's
            // Id.
            var httpResponse = await _httpService.Put<ChecklistDTO>($"{_url}/Checkpoints/{dataItem.Id}", dataItem);
            if (!httpResponse.Success)
            {
                throw new ApplicationException(await httpResponse.GetBody());
            }
        }

        public async Task<ChecklistSubAreaDTO> GetSubArea(int checklistId, int subAreaId)
        {
            // Both ids are ints, so they go into the query string without encoding: checklistId 3
            // and subAreaId 7 give
            // api/Checklists/Checkpoints/ForSubArea?checklistId=3&subAreaId=7.
            var url = $"{_url}/Checkpoints/ForSubArea?checklistId={checklistId}&subAreaId={subAreaId}";
            var httpResponse = await _httpService.Get<ChecklistSubAreaDTO>(url);
            return httpResponse.Response!;
        }
    }
}
