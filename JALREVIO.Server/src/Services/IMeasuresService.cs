/*
 * Asynchronously returns the list of defects for a given measure id.
 */
using JALREVIO.Shared.Entities;

namespace JALREVIO.Server.Services
{
    public interface IMeasuresService
    {
        Task<List<Defect>> GetDefectsForMeasureHierarchicallyAsync(int measureId);
    }
}
