/*
 * Measure repository adding an effectiveness list and closing a measure by id.
 */
using JALREVIO.Shared.DTOs;

namespace JALREVIO.Client.Repository;

public interface IMeasuresRepo : IBaseRepository<MeasureDTO>
{
    Task<List<MeasureDTO>> GetForEffectiveness();
    Task Close(int id, MeasureCloseDTO measureCloseDTO);
}
