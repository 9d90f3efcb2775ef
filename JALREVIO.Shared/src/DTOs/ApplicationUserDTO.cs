/*
 * Carries a user to the frontend with all permissions held in one flat list of right-name strings.
 * Seven typed properties each map one area's pair of "…Read" and "…Write" strings to a
 * RightsSettings level and back. Every getter reads Rights on each access, so a change made
 * through a typed property shows at once in Rights, and the other way round. Each setter touches
 * only its own pair of strings, so the properties can be set in any order without affecting one
 * another.
 */
using System.Text.Json.Serialization;
using JALREVIO.Shared.Entities;

namespace JALREVIO.Shared.DTOs;


/// <summary>
/// User as sent to the frontend. Each XRight property is a view over the Rights list. Those
/// properties are JsonIgnored, so only Rights is serialised.
/// </summary>
public class ApplicationUserDTO
{
  	/// <summary>
  	/// The list is kept flat, one entry per right name such as "AdminRead".
  	/// </summary>
  	public List<string> Rights {get; set;} = new List<string>();  // Abweichend vom Default-Shema: Verbessert Troubleshooting und verhindert weirde Serialisierungsprobleme in Middleware
    public string? Id {get;set;}
    public string? Name {get;set;}
    public string? Email {get;set;}
    public string? LastEmailError {get;set;}
    /// <summary>
    /// Nothing in this class keeps DepartmentId and Department in step; each is set on its own.
    /// </summary>
    public int?     DepartmentId    { get; set; }   // Verantwortliche
    public Department?  Department { get; set; }

    /// <summary>
    /// Rights starts as an empty list from its initializer, so every right getter returns None on a
    /// new object.
    /// </summary>
    public ApplicationUserDTO()
    {

    }

    /// <summary>
    /// A Write right alone still reports ReadWrite, because the getter checks Write before Read.
    /// </summary>
    [JsonIgnore]
    public RightsSettings     AdminRight 
      { 
        get{
          // List<string>.Contains compares strings exactly and case-sensitively, so "adminwrite"
          // or "AdminWrite " is not recognised.
          if (Rights.Contains("AdminWrite"))
            return RightsSettings.ReadWrite;
          if (Rights.Contains("AdminRead"))
            return RightsSettings.Read;
          
          // Only the two Admin strings count here. Rights = ["MasterdataRead"] gives None for this
          // property.
          return RightsSettings.None;
        }
        set {


          // A right is added only when it is missing, so each stands once and Remove takes it away
          // on a downgrade.
          if (value == RightsSettings.Read)
          {
            // New entries are appended to the end of the list, so Rights keeps the order in which
            // rights were granted.
            if (!Rights.Contains("AdminRead")) Rights.Add("AdminRead");
            // Remove deletes only the first matching entry. If Rights arrived from JSON holding
            // "AdminWrite" twice, one copy stays and the getter still reports ReadWrite.
            Rights.Remove("AdminWrite");
          }
            else if (value == RightsSettings.ReadWrite)
          {
            // ReadWrite always adds the Read right too, so the Write right never stands alone after a
            // set.
            if (!Rights.Contains("AdminRead")) Rights.Add("AdminRead");
            // Read is added before Write, so granting ReadWrite on an empty list yields
            // ["AdminRead", "AdminWrite"].
            if (!Rights.Contains("AdminWrite")) Rights.Add("AdminWrite");
          }
            else
          {
            // Any value other than Read or ReadWrite clears both rights.
            Rights.Remove("AdminRead");
            // Removing an entry that is not present leaves the list unchanged, so setting None on
            // an empty list does nothing.
            Rights.Remove("AdminWrite");
          }
        }
    }
    
    /// <summary>
    /// Same pattern as AdminRight, using the "MasterdataRead" and "MasterdataWrite" strings.
    /// </summary>
    [JsonIgnore]
    public RightsSettings     MasterdataRight 
      { 
        get{
          // For example, Rights = ["MasterdataWrite"] returns ReadWrite even though
          // "MasterdataRead" is absent.
          if (Rights.Contains("MasterdataWrite"))
            return RightsSettings.ReadWrite;
          if (Rights.Contains("MasterdataRead"))
            return RightsSettings.Read;
          
          return RightsSettings.None;
        }
        set {


          if (value == RightsSettings.Read)
          {
            if (!Rights.Contains("MasterdataRead")) Rights.Add("MasterdataRead");
            // A downgrade from ["MasterdataRead", "MasterdataWrite"] to Read leaves
            // ["MasterdataRead"].
            Rights.Remove("MasterdataWrite");
          }
            else if (value == RightsSettings.ReadWrite)
          {
            if (!Rights.Contains("MasterdataRead")) Rights.Add("MasterdataRead");
            if (!Rights.Contains("MasterdataWrite")) Rights.Add("MasterdataWrite");
          }
            else
          {
            Rights.Remove("MasterdataRead");
            Rights.Remove("MasterdataWrite");
          }
        }
    }

    /// <summary>
    /// The property name is singular, but the stored strings use the plural "PayingOffices" prefix;
    /// frontend checks must use that spelling.
    /// </summary>
    [JsonIgnore]
    public RightsSettings     PayingOfficeRight 
      { 
        get{
          if (Rights.Contains("PayingOfficesWrite"))
            return RightsSettings.ReadWrite;
          if (Rights.Contains("PayingOfficesRead"))
            return RightsSettings.Read;
          
          return RightsSettings.None;
        }
        set {
          if (value == RightsSettings.Read)
          {
            if (!Rights.Contains("PayingOfficesRead")) Rights.Add("PayingOfficesRead");
            // Setting Read on an empty list adds only "PayingOfficesRead". The Remove call then
            // has nothing to take away.
            Rights.Remove("PayingOfficesWrite");
          }
            else if (value == RightsSettings.ReadWrite)
          {
            if (!Rights.Contains("PayingOfficesRead")) Rights.Add("PayingOfficesRead");
            if (!Rights.Contains("PayingOfficesWrite")) Rights.Add("PayingOfficesWrite");
          }
            else
          {
            Rights.Remove("PayingOfficesRead");
            // Clearing removes only the PayingOffices pair; rights for other areas stay in the
            // list.
            Rights.Remove("PayingOfficesWrite");
          }
        }
    }
    
    /// <summary>
    /// Uses the "ChecklistsRead" and "ChecklistsWrite" strings with the same Write-before-Read
    /// getter order.
    /// </summary>
    [JsonIgnore]
    public RightsSettings     ChecklistsRight 
      { 
        get{
          if (Rights.Contains("ChecklistsWrite"))
            return RightsSettings.ReadWrite;
          if (Rights.Contains("ChecklistsRead"))
            return RightsSettings.Read;
          
          return RightsSettings.None;
        }
        set {


          if (value == RightsSettings.Read)
          {
            if (!Rights.Contains("ChecklistsRead")) Rights.Add("ChecklistsRead");
            Rights.Remove("ChecklistsWrite");
          }
            else if (value == RightsSettings.ReadWrite)
          {
            if (!Rights.Contains("ChecklistsRead")) Rights.Add("ChecklistsRead");
            // Setting ReadWrite again when both entries are already present adds nothing, so
            // repeated sets do not grow the list.
            if (!Rights.Contains("ChecklistsWrite")) Rights.Add("ChecklistsWrite");
          }
            else
          {
            Rights.Remove("ChecklistsRead");
            Rights.Remove("ChecklistsWrite");
          }
        }
    }
   
    /// <summary>
    /// Uses the "DefectsRead" and "DefectsWrite" strings.
    /// </summary>
    [JsonIgnore]
    public RightsSettings     DefectsRight 
      { 
        get{
          if (Rights.Contains("DefectsWrite"))
            return RightsSettings.ReadWrite;
          if (Rights.Contains("DefectsRead"))
            return RightsSettings.Read;
          
          return RightsSettings.None;
        }
        set {
         

          if (value == RightsSettings.Read)
          {
            if (!Rights.Contains("DefectsRead")) Rights.Add("DefectsRead");
            // Starting from ["DefectsWrite"] alone, setting Read gives ["DefectsRead"]: Read is
            // appended first, then Write is removed.
            Rights.Remove("DefectsWrite");
          }
            else if (value == RightsSettings.ReadWrite)
          {
            if (!Rights.Contains("DefectsRead")) Rights.Add("DefectsRead");
            if (!Rights.Contains("DefectsWrite")) Rights.Add("DefectsWrite");
          }
            else
          {
            Rights.Remove("DefectsRead");
            Rights.Remove("DefectsWrite");
          }
        }
    }

       /// <summary>
       /// Reads and writes the "Measures*" rights, even though the property is named Actions.
       /// </summary>
       [JsonIgnore]
    public RightsSettings     ActionsRight 
      { 
        get{
          // The getter checks "MeasuresWrite" first, so ["MeasuresWrite"] reads as ReadWrite.
          if (Rights.Contains("MeasuresWrite"))
            return RightsSettings.ReadWrite;
          if (Rights.Contains("MeasuresRead"))
            return RightsSettings.Read;
          
          return RightsSettings.None;
        }
        set {
        

          if (value == RightsSettings.Read)
          {
            if (!Rights.Contains("MeasuresRead")) Rights.Add("MeasuresRead");
            Rights.Remove("MeasuresWrite");
          }
            else if (value == RightsSettings.ReadWrite)
          {
            if (!Rights.Contains("MeasuresRead")) Rights.Add("MeasuresRead");
            if (!Rights.Contains("MeasuresWrite")) Rights.Add("MeasuresWrite");
          }
            else
          {
            Rights.Remove("MeasuresRead");
            Rights.Remove("MeasuresWrite");
          }
        }
    }

        /// <summary>
        /// Uses the "EffectivenessRead" and "EffectivenessWrite" strings, in the same pattern as
        /// the other areas.
        /// </summary>
        [JsonIgnore]
    public RightsSettings     EffectivenessRight 
      { 
        get{
          if (Rights.Contains("EffectivenessWrite"))
            return RightsSettings.ReadWrite;
          if (Rights.Contains("EffectivenessRead"))
            return RightsSettings.Read;
          
          return RightsSettings.None;
        }
        set {
        

          if (value == RightsSettings.Read)
          {
            if (!Rights.Contains("EffectivenessRead")) Rights.Add("EffectivenessRead");
            Rights.Remove("EffectivenessWrite");
          }
            else if (value == RightsSettings.ReadWrite)
          {
            if (!Rights.Contains("EffectivenessRead")) Rights.Add("EffectivenessRead");
            if (!Rights.Contains("EffectivenessWrite")) Rights.Add("EffectivenessWrite");
          }
            else
          {
            Rights.Remove("EffectivenessRead");
            // After this branch neither Effectiveness string remains unless it was duplicated, and
            // the getter returns None.
            Rights.Remove("EffectivenessWrite");
          }
        }
    }

}  
