/*
 * Location record holding address parts, an optional responsible person and department, flat
 * last-check fields, cash and paying-office flags, and join lists to categories, areas and files.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using JALREVIO.Shared.FileEntries;
using JALREVIO.Shared.Helpers;

namespace JALREVIO.Shared.Entities;

public class Location : IId, IDepartment
{

    public int      Id              { get; set; }
    [MaxLength(10)]
    public string?  Version         { get; set; }   // Referenzkatalog, welcher zur Zuordnung der Stellenkategorien gilt
    [MaxLength(250)]
    public string?  Description     { get; set; }   // Bezeichnung der Stelle
    [MaxLength(250)]
    public string?  StreetAddress   { get; set; }   // Straße
    [MaxLength(20)]
    public string?  ZipAddress      { get; set; }   // Postleitzahl
    [MaxLength(250)]
    public string?  CityAddress     { get; set; }   // Stadt


    public int?     ResponsibleId   { get; set; }   // Verantwortliche
    public Person?  Responsible     { get; set; }

    public int?     DepartmentId    { get; set; }   // Verantwortliche
    public Department? Department   { get; set; }

     // Flat attributes for improved filters views
    public DateTime? LastCheck       { get; set; }
    public int?      LastChecklistId { get; set; }

    public string?   Remark          { get; set; }     // Sonstige Angaben

    public bool      HasCashCenter   { get; set; }
    public bool      HasPayingOffice { get; set; }
    public bool      IsPayingOfficeValid { get;set; } // Anmerkungen Kasse sind bestätigt
    public DateTime? PayingOfficeLastCheck { get; set; }
    public int?      PayingOfficeLastChecklistId { get; set; }

    /// <summary>
    /// Derived on each read and left out of JSON. Trimming removes the separators left by empty
    /// parts: with only a city "B" the raw string ",  B" becomes "B", and with only a street "S"
    /// the raw string "S,  " becomes "S". The result is capped at 600, the same limit as
    /// Measure.TesteeAddress.
    /// </summary>
    [JsonIgnore]
    public string Address => $"{StreetAddress}, {ZipAddress} {CityAddress}".Trim([',', ' ']).Truncate(600);

    public List<LocationsCategories> LocationsCategories { get; set; } = new ();
    public List<LocationsAreas> IncludedAreas { get; set; } = new ();
    public List<LocationsFileEntries> LocationsFileEntries { get; set; } = new ();
}
