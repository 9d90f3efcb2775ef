using JALREVIO.Shared.DTOs;

namespace JALREVIO.Client.Repository
{
    /// <summary>
    /// Defects are only listed (GET api/Defects); they are created by closing a checklist.
    /// </summary>
    public interface IDefectsRepo : IBaseRepository<DefectDTO>
    {
    }
}
