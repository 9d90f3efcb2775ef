using FluentValidation;

namespace JALREVIO.Shared.DTOs;

/// <summary>
/// Data of the close dialog of a measure (PUT api/Measures/{id}/Close).
/// </summary>
public class MeasureCloseDTO
{
    public DateTime? FinishedDate { get; set; }
    public string? FinishedRemark { get; set; }
    public string? EditorDescription { get; set; }

    public int? FinishedResponsibleId { get; set; }
    public string? FinishedResponsibleDescription { get; set; }
    public string? FinishedResponsibleEmail { get; set; }

    public int? FinishedExecutorId { get; set; }
    public string? FinishedExecutorDescription { get; set; }
    public string? FinishedExecutorEmail { get; set; }

    public int? FinishedCopyToId { get; set; }
    public string? FinishedCopyToDescription { get; set; }
    public string? FinishedCopyToEmail { get; set; }

    public bool SendEmailEditor { get; set; }
    public bool SendEmailExecutor { get; set; }
    public bool SendEmailResponsible { get; set; }
    public bool SendEmailCopyTo { get; set; }
}

/// <summary>
/// The rules are in no rule set: the close dialog validates only rules outside rule sets, the
/// server both. A measure is closed with a date; the remark is limited like the other remarks.
/// </summary>
public class MeasureCloseDTOValidator : AbstractValidator<MeasureCloseDTO>
{
    public MeasureCloseDTOValidator()
    {
        RuleFor(x => x.FinishedDate).NotEmpty().WithName("Erledigung am");
        RuleFor(x => x.FinishedRemark).MaximumLength(4000).WithName("Bemerkung");
    }
}
