/*
 * Repository for defects that only points the inherited BaseRepository CRUD calls at api/Defects.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Shared.DTOs;

namespace JALREVIO.Client.Repository
{
    public class DefectsRepo : BaseRepository<DefectDTO>, IDefectsRepo
    {
        private const string URL = "api/Defects";

        public DefectsRepo(IHttpService httpService)
        {
            _httpService = httpService;
            _url = URL;
        }
    }
}
