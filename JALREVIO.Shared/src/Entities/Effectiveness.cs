/*
 * An effectiveness check record that keeps its own copies of measure type, testee name and address
 * text, an optional responsible person, the measures it covers, one measure it produced and
 * attached files through EffectivenessFileEntries rows. The collections start empty, so callers
 * can add to them without null checks.
 */
using System.ComponentModel.DataAnnotations;
using JALREVIO.Shared.FileEntries;

namespace JALREVIO.Shared.Entities;

public class Effectiveness : IId
{
  public int                          Id               {get;set;}

  [MaxLength(50)]
  public string                       No               {get;set;}  // Wirksamkeitsnr: "WK yyyyMM-NNN"
  public EffectivenessState           State            {get;set;}
  [MaxLength(250)]
  public string                       MeasuresSubdivisionDescription {get;set;} // Maßnahmentyp
  [MaxLength(250)]
  public string                       MeasuresTesteeDescription      {get;set;} // Verursacher-Bezeichnung
  [MaxLength(600)]
  public string                       MeasuresTesteeAddress          {get;set;} // Verursacher-Adresse
  /// <summary>
  /// Declared nullable but initialised to 0, so new instances carry 0 while code reading stored
  /// values must still allow null.
  /// </summary>
  public int?                         MeasuresScope    {get;set;}  = 0; // 0 = unspezifiziert, 1 =  nur im Unternehmen, 2 =  Prüfung

  public int?                         ResponsibleId    {get;set;}
  public Person?                      Responsible      {get;set;}  // Verantwortlich

  public DateTime?                    FinishedDate     {get;set;}
  public string?                      Remark           {get;set;}

  /// <summary>
  /// Measure in turn has two separate Effectiveness links, so EF cannot pair these navigations by
  /// convention alone and each pair needs explicit mapping.
  /// </summary>
  public int?                         ResultingMeasureId {get;set;}
  public Measure?                     ResultingMeasure   {get;set;}
  public bool                         HasBoardMotion     {get;set;}

  public List<Measure>                Measures         {get;set;} = new();
  public List<EffectivenessFileEntries> EffectivenessFileEntries {get;set;} = new();
}
