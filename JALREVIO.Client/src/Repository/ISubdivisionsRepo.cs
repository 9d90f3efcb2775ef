/*
 * Base repository over Subdivision entities, with Create returning a Subdivision.
 */
using JALREVIO.Shared.Entities;

namespace JALREVIO.Client.Repository;

interface ISubdivisionsRepo : IBaseRepository<Subdivision>
{
    Task<Subdivision> Create(Subdivision dataItem);
}
