/*
 * Carries one paying-office property with its layout numbers, kind, texts, remark rule, area links
 * and current answer; Parents holds no data of its own and is only a semicolon-joined view over
 * ParentList.
 */
using JALREVIO.Shared.Entities;

namespace JALREVIO.Shared.DTOs;
public class PayingOfficePropertyDTO: IId
{
    public int Id { get; set; }
    public string No { get; set; }
    public PayingOfficePropertyTypes Type { get; set; }
    public int Tab { get; set; }
    public int Sort { get; set; }
    public int Indent { get; set; }
    public string Description { get; set; }
    public string ChoiceGroup { get; set; }
    public string Parents
    {
        get
        {
            return String.Join(";", ParentList);
        }
        set
        {
            // Splits on ';', drops empty pieces, then trims each; null gives an empty list.
            // Example: "1; 2;;3" yields 1, 2 and 3, and the getter then returns "1;2;3".
            ParentList = value?.Split(';').ToList().Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim()).ToList() ?? new();
        }
    } // semikolon-separated numbers of possible parents
    public int? AreaId{ get; set; }
    public Area Area { get; set; }
    public List<AreaQuestionDTO> AreaQuestions { get; set; }
    public PayingOfficePropertyRemarkTypes? RemarkType { get; set; } // which answer demands a remark?
    public string RemarkHint { get; set; }
    public int PayingOfficeId { get; set; }
    public bool Selected { get; set; }
    public string Remark   { get; set; }
    public List<GlossaryEntry> Glossary { get; set; } = new();
    public List<string> ParentList { get; set; } = new(); // property-type reference number of possible parents
}
