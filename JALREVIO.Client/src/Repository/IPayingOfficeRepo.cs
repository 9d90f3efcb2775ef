/*
 * Paying-office repository contract adding GetEmpty, lookup by location id, and list and select
 * projections.
 */
using JALREVIO.Shared.DTOs;

namespace JALREVIO.Client.Repository;

interface IPayingOfficeRepo : IBaseRepository<PayingOfficeDTO>
{
    Task<PayingOfficeDTO> GetEmpty();
    Task<PayingOfficeDTO> GetByLocationId(int LocationId);
    Task<List<PayingOfficeListDTO>> GetList();
    Task<List<PayingOfficeSelectDTO>> GetSelectList();
}
