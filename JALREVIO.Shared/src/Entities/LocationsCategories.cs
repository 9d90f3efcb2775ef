/*
 * Join row pairing a Location with a Category, with navigation properties for both ends and no
 * further data.
 */
using System.ComponentModel.DataAnnotations;

namespace JALREVIO.Shared.Entities;

public class LocationsCategories
{
  public int                          LocationId    {get; set;}  // Key
  public int                          CategoryId    {get; set;}  // Key

  public Location?                    Location      {get; set;}
  public Category?                    Category      {get; set;}
}
