/*
 * Location repository contract adding differently shaped index and select lists, and categories,
 * to the base repository.
 */
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;

namespace JALREVIO.Client.Repository;

interface ILocationsRepo : IBaseRepository<LocationDTO>
{
    Task<List<LocationIndexDTO>> GetIndexList();
    Task<LocationDTO> Create(LocationDTO dataItem);
    Task<List<LocationSelectDTO>> GetSelectList();
    Task<List<Category>> GetAllCategories();
}
