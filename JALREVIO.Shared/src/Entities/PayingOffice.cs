/*
 * Paying office record optionally tied to one Location, with responsible person, department,
 * last-check fields, area rows and per-property selection rows. SelectedProperties filters those
 * rows through IsEnabled. IsEnabled walks each property's ';'-separated parent numbers
 * recursively, so a property counts only if a chain of selected parents leads back to a root that
 * is either selected or a headline.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace JALREVIO.Shared.Entities;

public class PayingOffice : IId, IDepartment
{

    public int      Id              { get; set; }
    [MaxLength(10)]
    public string?  Version         { get; set; }   // Referenzkatalog, welcher zur Zuordnung der Stellenkategorien gilt
    [MaxLength(250)]
    public string?  Description     { get; set; }   // Bezeichnung der Kasse


    public int?     LocationId    { get; set; } // Referenz auf die eine Stelle
    public Location? Location   { get; set; }

    public int?     ResponsibleId   { get; set; }   // Verantwortliche
    public Person?  Responsible     { get; set; }

        public int?     DepartmentId    { get; set; }   // Verantwortliche
    public Department? Department   { get; set; }

    // Flat attributes to improve filters views
    public DateTime? LastCheck       { get; set; }
    public int?      LastChecklistId { get; set; }
   
    public string?   Remark          { get; set; }     // Sonstige Angaben

    public List<PayingOfficesAreas> IncludedAreas { get; set; } = new ();
    public List<PayingOfficesProperties> PayingOfficesProperties { get; set; } = new ();
    
    [JsonIgnore]
    [NotMapped]
    public List<PayingOfficeProperty> SelectedProperties
    {
      // Computed on every read and neither stored nor serialized. A row needs both its own
      // Selected flag and an enabled chain. Rows must have Property loaded.
      get
      {
          return PayingOfficesProperties
                .Where(x => IsEnabled(x.Property) && x.Selected)
                .Select(x => x.Property)
                .OrderBy(x => x.Sort)                   // Sortierung nach Sort
                .ToList();
      }
    }

     public bool IsEnabled(PayingOfficeProperty prop)
    {
    // A root property requires a row for prop in PayingOfficesProperties. Without one,
    // FirstOrDefault yields null and reading Selected throws. Headlines count as enabled whether
    // selected or not.
    if (String.IsNullOrEmpty(prop.Parents))
      return prop.Type == PayingOfficePropertyTypes.Headline
              ||       PayingOfficesProperties.Where(x=>x.PropertyId == prop.Id).FirstOrDefault()!.Selected;

    // Both sides are wrapped in ';' so that only whole numbers match: Parents "1.2;1.3" becomes
    // ";1.2;1.3;", which contains ";1.3;" but not ";1.30;".
    if (PayingOfficesProperties.Where(x=>(";" + prop.Parents + ";").Contains(";" + x.Property.No + ";")).Any(x=>x.Selected && IsEnabled(x.Property) ) )
      return true;

    return false;    



  }
}
