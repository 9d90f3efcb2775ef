/*
 * Extends the base repository for checklists with closing, list summaries, scopes, loading and
 * saving checkpoints, and fetching one sub-area of a checklist.
 */
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;

namespace JALREVIO.Client.Repository;

public interface IChecklistsRepo : IBaseRepository<ChecklistDTO>
{
    Task<int> Close(int id);
    Task<List<ChecklistListDTO>> GetList();
    Task<List<AreaScope>> GetScopes();
    Task<ChecklistDTO> GetCheckpoints(int id);
    Task UpdateCheckpoints(ChecklistDTO dataItem);
    Task<ChecklistSubAreaDTO> GetSubArea(int checklistId, int subAreaId);
}
