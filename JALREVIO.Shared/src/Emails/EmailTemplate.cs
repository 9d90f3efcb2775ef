/*
 * Email template keyed by event name, holding its template text and an activation flag.
 */
namespace JALREVIO.Shared.Emails;

public sealed class EmailTemplate
{
  public int   Id {get;set;}
  public string? EventName {get;set;}            // eindeutiger Name
  public string? FluidTemplate      {get;set;}
  public bool Active {get;set;}                  // Aktiviert oder nicht
}
