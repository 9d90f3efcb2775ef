namespace JALREVIO.Client.Helpers;

/// <summary>
/// Pairs an item with a disabled state and display text for lists whose entries may be locked.
/// </summary>
public class Disableable<T>
{
    public bool Disabled { get; set; }
    public string? Description { get; set; }
    public T Item { get; set; }
}
