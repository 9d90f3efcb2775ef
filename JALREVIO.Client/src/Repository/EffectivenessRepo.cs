/*
 * Repository for effectiveness entries that only points the inherited BaseRepository CRUD calls at
 * api/Effectiveness.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Shared.DTOs;

namespace JALREVIO.Client.Repository
{
    public class EffectivenessRepo : BaseRepository<EffectivenessDTO>, IEffectivenssRepo
    {
        private const string URL = "api/Effectiveness";

        public EffectivenessRepo(IHttpService httpService)
        {
            _httpService = httpService;
            _url = URL;
        }
    }
}
