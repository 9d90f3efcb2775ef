/*
 * License data with default version and expiry, plus a Payload string built from every field
 * except Hash.
 */
namespace JALREVIO.Shared.Entities;

public class License
{
  public string                         CustNo          {get;set;}
  public string                         CustDescription {get;set;}
  public  string                        Version         {get;set;} = "01.01";
  public  DateTime                      Valid           {get;set;} = new DateTime(2099,12,31);
  public  int                           Mode            {get;set;}
  public string?                        Hash            {get;set;}

  /// <summary>
  /// Joins the fields with '|' and formats Valid as yyyyMMdd. For example, the defaults with Mode 0
  /// end in "|01.01|20991231|0".
  /// </summary>
  public string Payload()
  {
    return $"{CustNo}|{CustDescription}|{Version}|{Valid:yyyyMMdd}|{Mode}";
  }
}
