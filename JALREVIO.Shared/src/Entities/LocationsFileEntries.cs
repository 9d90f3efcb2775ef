/*
 * Join row attaching a FileEntry to a Location. Location.LocationsFileEntries holds these rows.
 */
using System.ComponentModel.DataAnnotations;
using JALREVIO.Shared.FileEntries;

namespace JALREVIO.Shared.Entities;

public class LocationsFileEntries
{
  public int                          LocationId     {get;set;}
  public int                          FileEntryId    {get;set;}

  public Location?                    Location       {get;set;}
  public FileEntry?                   FileEntry      {get;set;}
}
