namespace JALREVIO.Shared.Entities;

/// <summary>
/// Member order gives the stored numbers, from offen (0) to behoben (3).
/// </summary>
public enum DefectState
{
    offen,
    zugewiesen,
    Bearbeitung,
    behoben
}
