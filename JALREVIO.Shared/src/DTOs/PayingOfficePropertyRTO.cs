/*
 * Flat record of one property answer, pairing the property's kind, text and remark rule with its
 * paying office, the selection and remark.
 */
using JALREVIO.Shared.Entities;

namespace JALREVIO.Shared.DTOs;
public class PayingOfficePropertyRTO
{
    public PayingOfficePropertyTypes PropertyType { get; set; }
    public string PropertyDescription { get; set; }
    public PayingOfficePropertyRemarkTypes PropertyRemarkType { get; set; }
    public PayingOfficeRTO PayingOfficeRTO { get; set; }
    public bool Selected { get; set; }
    public string Remark { get; set; }
}
