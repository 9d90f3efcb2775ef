using System.ComponentModel.DataAnnotations;
using JALREVIO.Shared.Entities;

namespace JALREVIO.Shared.Entities;

/// <summary>
/// One entry of the cash office checklist. Parents links it to other entries by No.
/// </summary>
public class PayingOfficeProperty
{
    public int                         Id                 { get; set; }   // Property
    [MaxLength(50)]
    public string?                     No                 { get; set; }   // [Nr-Stellenkategorie].[Nr-Prüfthema].[Nr-Prüfliste].[Nr]
    [MaxLength(10)]
    public string?                     Version            { get; set; }   // Referenzkatalog aus dem implizite Eigenschaft kommt

    public  PayingOfficePropertyTypes  Type               { get; set; }
    public  int                        Tab                { get; set; }
    public  int                        Sort               { get; set; }
    public  int                        Indent             { get; set; }   // Randmargin in %
    
    public  string?                    Description        { get; set; }


    [MaxLength(50)]
    public  string?                    ChoiceGroup        { get; set; }   // Bei Radiobuttons Auswahldefinition mit Radiobuttons
    /// <summary>
    /// ';'-separated No values of the parent properties. When empty, the entry is a root.
    /// </summary>
    public  string?                    Parents            { get; set; }
    public  int?                       AreaId             { get; set; }   // Zuordnung zur Fachkomponente - Applicable when Type = CheckPointHeader
    
    // Referenz auf die Fachkomponente's Description - Applicable when Type = CheckPointHeader                    
    public Area?                       Area               { get; set; }   // Zuordnung zur Fachkomponente

    public  PayingOfficePropertyRemarkTypes RemarkType    { get; set; }
    public  string?                    RemarkHint         { get; set; }
    
    public List<GlossaryEntry>         Glossary           { get; set; } = new ();

}
