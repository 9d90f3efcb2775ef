namespace JALREVIO.Shared.Emails;

/// <summary>
/// Log entry for one sent e-mail. SentDate is stored as UTC.
/// </summary>
public sealed class EmailProtocolEntry
{
  public int   Id {get;set;}

  public string? EventName {get;set;}            // eindeutiger Name

    public  string?            Recipients   {get;set;} // Trimmen versendeter TO und CC Adressen
    public  DateTime            SentDate    {get;set;}  // UTC
    public  string?            AdditionalInfo  {get;set;} // Weitere Kommentare: 
}
