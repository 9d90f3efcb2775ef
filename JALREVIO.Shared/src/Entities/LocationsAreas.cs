/*
 * Join row between Location and Area, keyed by both ids, carrying its own sort position and area
 * description text.
 */
using System.ComponentModel.DataAnnotations;

namespace JALREVIO.Shared.Entities;

public class LocationsAreas
{
  public  int                         LocationId     {get; set;}
  public  int                         AreaId         {get; set;}
  public int AreaSort {get;set;} // Top-level sort-order

  [MaxLength(250)]
  public string? AreaDescription {get; set;}

  public Location?                    Location       {get; set;}
  public Area?                        Area           {get; set;}
}
