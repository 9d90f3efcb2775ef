/*
 * Calls the person endpoint on the base repository for Person, with api/Persons as the inherited
 * route. Create posts a person and returns the server's copy, or throws an ApplicationException
 * with the body on failure.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using System.Threading.Tasks;
using System;

namespace JALREVIO.Client.Repository
{
    public class PersonsRepo : BaseRepository<Person>, IPersonsRepo
    {
        private const string URL = "api/Persons";


        public PersonsRepo(IHttpService httpService)
        {
            _httpService = httpService;
            _url = URL;
        }

        public async Task<Person> Create(Person dataItem)
        {
            var httpReponse = await _httpService.Post<Person, Person>(_url, dataItem);

            if (!httpReponse.Success)
                throw new ApplicationException(await httpReponse.GetBody());

            return httpReponse.Response;
        }

    }
}
