/*
 * Lists four record kinds: defects, checklists, measures and effectiveness.
 */
namespace JALREVIO.Server.Data
{
    public enum SequenceType
    {
        Defects,
        Checklists,
        Measures,
        Effectiveness
    }
}
