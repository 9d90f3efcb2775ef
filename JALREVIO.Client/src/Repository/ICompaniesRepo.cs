/*
 * Company repository contract extending the base repository with category and catalog-area lookup
 * lists.
 */
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;

namespace JALREVIO.Client.Repository
{
    public interface ICompaniesRepo : IBaseRepository<CompanyDTO>
    {
        Task<List<Category>> GetAllCategories();

        Task<List<IncludedAreaDTO>> GetAllCatalogAreas();
    }
}
