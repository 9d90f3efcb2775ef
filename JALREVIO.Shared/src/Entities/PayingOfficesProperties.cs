using System.ComponentModel.DataAnnotations;
using JALREVIO.Shared.Entities;

namespace JALREVIO.Shared.Entities;

/// <summary>
/// Answer of one cash office for one property. It is keyed by both ids.
/// </summary>
public class PayingOfficesProperties
{
  public int                         PayingOfficeId    { get; set; }   // Foreign Key
  public int                         PropertyId        { get; set; }   // Foreign Key
  /// <summary>
  /// Selected drives IsEnabled, so clearing a parent disables all its children.
  /// </summary>
  public bool                        Selected          { get; set; }   // Wert der Eigenschaft, dient zus. zur Sortierung des CheckListProperty-Typs Header

  public string?                     Remark            { get; set; }   // Bemerkung / Notiz zur Eigenschaft

  public PayingOffice?               PayingOffice        { get; set; }
  public PayingOfficeProperty?       Property          { get; set; }


}
