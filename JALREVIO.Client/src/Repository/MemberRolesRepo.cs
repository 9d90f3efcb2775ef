/*
 * Calls the member role endpoint on the base repository for MemberRole. The constructor sets the
 * inherited service and the api/MemberRoles route.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using System;
using System.Threading.Tasks;

namespace JALREVIO.Client.Repository
{
    public class MemberRolesRepo : BaseRepository<MemberRole>, IMemberRolesRepo
    {
        private const string URL = "api/MemberRoles";

        public MemberRolesRepo(IHttpService httpService)
        {
            _httpService = httpService;
            _url = URL;
        }

        /// <summary>
        /// Create posts the role and returns the server's copy. A failure throws an
        /// ApplicationException carrying the body.
        /// </summary>
        public async Task<MemberRole> Create(MemberRole dataItem)
        {
            var httpReponse = await _httpService.Post<MemberRole, MemberRole>(_url, dataItem);

            if (!httpReponse.Success)
                throw new ApplicationException(await httpReponse.GetBody());

            return httpReponse.Response;
        }      
    }
}
