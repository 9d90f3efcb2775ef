namespace JALREVIO.Shared.Entities;

/// <summary>
/// lowest value, offen, is the default; order runs through to kontrolliert (3).
/// </summary>
public enum MeasureState
{
    offen, // Default (analog DB)
    Bearbeitung,
    abgeschlossen,
    kontrolliert
}
