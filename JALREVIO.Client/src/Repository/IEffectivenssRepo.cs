using JALREVIO.Shared.DTOs;

namespace JALREVIO.Client.Repository
{
    /// <summary>
    /// Effectiveness checks over api/Effectiveness; the plain CRUD calls of the base.
    /// </summary>
    public interface IEffectivenssRepo : IBaseRepository<EffectivenessDTO>
    {
    }
}
