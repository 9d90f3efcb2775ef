namespace JALREVIO.Shared.DTOs;
/// <summary>
/// Same first three values as ResponseType; NA (not answered) is added last, so the shared numbers stay equal.
/// </summary>
public enum ResponseTypeRTO {Ok, Fail, Omit, NA}
