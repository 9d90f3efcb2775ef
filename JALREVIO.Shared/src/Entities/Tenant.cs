/*
 * Tenant record with customer number, description, host and connection, plus the same version and
 * expiry defaults as License.
 */
namespace JALREVIO.Shared.Entities;

public class Tenant
{
  public  string? CustNo { get; set; }    // Kundennummer
  public  string? CustDescription { get; set; } // Bezeichnung
  public  string? Host  {get;set;}
  public  string? Connection {get; set;}
  public  string Version {get;set;} = "01.01";
  public  DateTime Valid {get;set;} = new DateTime(2099,12,31);
}
