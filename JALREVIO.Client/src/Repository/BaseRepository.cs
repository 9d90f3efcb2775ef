using JALREVIO.Client.Helpers;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.FileEntries;
using Microsoft.AspNetCore.Components.Forms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JALREVIO.Client.Repository
{
    /// <summary>
    /// Shared REST CRUD over one route. IId lets Update build the item URL from dataItem.Id.
    /// </summary>
    public class BaseRepository<T> : IBaseRepository<T> where T : IId
    {
        /// <summary>
        /// Left unset here; each derived constructor must assign both before any call.
        /// </summary>
        protected string _url = null!;
        protected IHttpService _httpService = null!;

        /// <summary>
        /// Get all the data items of this repository
        /// </summary>
        /// <returns>the list of all the data items</returns>
        /// <exception cref="ApplicationException">When there was an error on the server</exception>
        public async Task<List<T>> GetAll()
        {
            var httpResponse = await _httpService.Get<List<T>>(_url);
            if (!httpResponse.Success)
            {
                // On failure the response body text becomes the exception message.
                throw new ApplicationException(await httpResponse.GetBody());
            }
            // The ! only silences the nullable warning; nothing checks for null at runtime.
            return httpResponse.Response!;
        }

        /// <summary>
        /// Get one data item by it's Id
        /// </summary>
        /// <param name="id">The id of the data item to get</param>
        /// <returns>the data item</returns>
        /// <exception cref="ApplicationException">when item not found or there was an error on the server</exception>
        public async Task<T> GetById(int id)
        {
            // Example: id 5 with _url "api/Checklists" requests "api/Checklists/5".
            return await GetGenericItem<T>($"{_url}/{id}");
        }

        /// <summary>
        /// Create a new data item
        /// </summary>
        /// <param name="dataItem">The new data item</param>
        /// <returns>Task</returns>
        /// <exception cref="ApplicationException">when there was an error on the server</exception>
        public async Task Create(T dataItem)
        {
            // Posts to the collection route with no id; no created id or item is returned.
            var httpResponse = await _httpService.Post<T>($"{_url}", dataItem);
            if (!httpResponse.Success)
            {
                throw new ApplicationException(await httpResponse.GetBody());
            }
        }

        /// <summary>
        /// Update an existing data item
        /// </summary>
        /// <param name="dataItem">The data item</param>
        /// <returns>Task</returns>
        /// <exception cref="ApplicationException">when there was an error on the server</exception>
        public async Task Update(T dataItem)
        {
            // Example: Id 12 sends a PUT to "{_url}/12" with the item as body.
            var httpResponse = await _httpService.Put<T>($"{_url}/{dataItem.Id}", dataItem);
            if (!httpResponse.Success)
            {
                throw new ApplicationException(await httpResponse.GetBody());
            }
        }
       
        /// <summary>
        /// Delete an existing data item
        /// </summary>
        /// <param name="id">The id of the data item to delete</param>
        /// <returns>Task</returns>
        /// <exception cref="ApplicationException">when there was an error on the server</exception>
        public async Task Delete(int id)
        {
            var httpResponse = await _httpService.Delete($"{_url}/{id}");
            if (!httpResponse.Success)
            {
                throw new ApplicationException(await httpResponse.GetBody());
            }
        }

        /// <summary>
        /// Same failure handling as the typed calls, for results other than T at any URL.
        /// </summary>
        public async Task<otherT> GetGenericItem<otherT>(string url)
        {
            var httpResponse = await _httpService.Get<otherT>(url);
            if (!httpResponse.Success)
            {
                throw new ApplicationException(await httpResponse.GetBody());
            }
            return httpResponse.Response!;
        }




    }
}
