/*
 * Subdivision repository that supplies the base class with its URL and HTTP service and adds a
 * create call.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Shared.Entities;

namespace JALREVIO.Client.Repository;

public class SubdivisionsRepo : BaseRepository<Subdivision>, ISubdivisionsRepo
{
    private const string URL = "api/Subdivisions";

    public SubdivisionsRepo(IHttpService httpService)
    {
        _url = URL;
        _httpService = httpService;
    }

    public async Task<Subdivision> Create(Subdivision dataItem)
    {
        var response = await _httpService.Post<Subdivision, Subdivision>(_url, dataItem);
        // A failed post surfaces as an ApplicationException carrying the response body.
        if (!response.Success)
            throw new ApplicationException(await response.GetBody());

        return response.Response!;
    }
}
