/*
 * Holds one checklist area's identity, texts and checkpoint counters; the derived counters and the
 * display name are computed and left out of JSON.
 */
using System.Text.Json.Serialization;

/// <summary>
/// Represents the DTO for viewing a Area of a checklist
/// </summary>

namespace JALREVIO.Shared.DTOs
{
  public class ChecklistAreasDTO
  {
    public int ChecklistId { get; set; }
    public int AreaId { get; set; }

    public string? AreaNo { get; set; }
    public int AreaSort { get; set; }
    public string? AreaDescription { get; set; }
    public bool AreaIsSubArea { get; set; }
    public string? AreaSubAreaNo { get; set; }
    public int CntAll { get; set; }
    public int CntOk { get; set; }
    public int CntFail { get; set; }
    public int CntOmit { get; set; }

    /// <summary>
    /// Open is all minus omitted minus answered; e.g. all 10, omitted 2, ok 5, fail 1 gives base 8,
    /// work 6 and open 2.
    /// </summary>
    [JsonIgnore]
    public int CntOpen => CntBase - CntOk - CntFail;
    [JsonIgnore]
    public int CntWork => CntOk + CntFail;
    [JsonIgnore]
    public int CntBase => CntAll - CntOmit;

    [JsonIgnore]
    public string? FullDescription
    {
      // Sub-areas get their number appended, e.g. "Roof" and "2" give "Roof (2)".
      get
      {
        return AreaIsSubArea ? AreaDescription + " (" + AreaSubAreaNo + ")" : AreaDescription;
      }
    }

  }
}
