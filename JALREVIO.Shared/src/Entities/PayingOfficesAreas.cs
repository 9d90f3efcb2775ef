/*
 * Join row between PayingOffice and Area with its own sort position and area description, the same
 * shape as LocationsAreas.
 */
using System.ComponentModel.DataAnnotations;

namespace JALREVIO.Shared.Entities;

public class PayingOfficesAreas
{
  public  int                         PayingOfficeId  {get; set;}
  public  int                         AreaId          {get; set;}
  public int AreaSort {get;set;} // Top-level sort-order

  [MaxLength(250)]
  public string? AreaDescription {get; set;} 

  public PayingOffice?                PayingOffice  {get; set;}
  public Area?                        Area          {get; set;}
}
