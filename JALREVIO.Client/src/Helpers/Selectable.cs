/*
 * Pairs an item with a selection flag and a description for display.
 */
namespace JALREVIO.Client.Helpers;

public class Selectable<T>
{
    public bool Selected { get; set; }
    public string Description { get; set; }
    public T Item { get; set; }
}
