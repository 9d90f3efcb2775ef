using System.Text.Json.Serialization;
using FluentValidation;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.Helpers;

namespace JALREVIO.Shared.DTOs;

/// <summary>
/// Effectiveness review with the reviewed measures (MeasureDTOs, Selected marks the chosen ones).
/// The ResultingMeasure* fields describe the measure the review may raise; the server creates it
/// from them.
/// </summary>
public class EffectivenessDTO : IId
{
    public int Id { get; set; }
    public string? No { get; set; }
    public EffectivenessState State { get; set; }
    /// <summary>
    /// German display text of State; not serialised.
    /// </summary>
    [JsonIgnore]
    public string StateDescription => State.GetDescription();

    public int? MeasuresScope { get; set; } = 0;
    public string? MeasuresSubdivisionDescription { get; set; }
    public string? MeasuresTesteeDescription { get; set; }
    public string? MeasuresTesteeAddress { get; set; }

    public int? ResponsibleId { get; set; }
    public string? ResponsibleDescription { get; set; }

    public DateTime? FinishedDate { get; set; }
    public string? Remark { get; set; }
    public bool HasBoardMotion { get; set; }

    public int? ResultingMeasureId { get; set; }
    public Measure? ResultingMeasure { get; set; }
    public int? ResultingMeasureResponsibleId { get; set; }
    public int? ResultingMeasureExecutorId { get; set; }
    public int? ResultingMeasureCopyToId { get; set; }
    public DateTime? ResultingMeasureStartDate { get; set; }
    public DateTime? ResultingMeasureTargetDate { get; set; }
    public string? ResultingMeasurement { get; set; }
    public bool ResultingMeasureSendEmailEditor { get; set; }
    public bool ResultingMeasureSendEmailResponsible { get; set; }
    public bool ResultingMeasureSendEmailExecutor { get; set; }
    public bool ResultingMeasureSendEmailCopyTo { get; set; }

    /// <summary>
    /// DisplayStep is not serialised. Each side sets it itself, and the "Tab" rules depend on it.
    /// </summary>
    [JsonIgnore]
    public int? DisplayStep { get; set; }

    public List<MeasureDTO> MeasureDTOs { get; set; } = new();
    public List<EffectivenessFileEntries> EffectivenessFileEntries { get; set; } = new();
}

/// <summary>
/// The step rule sets only fire when DisplayStep matches their tab; "All" checks everything for a
/// full save.
/// </summary>
public class EffectivenessDTOValidator : AbstractValidator<EffectivenessDTO>
{
    public EffectivenessDTOValidator()
    {
        RuleSet("Tab1", () =>
        {
            RuleFor(x => x.Remark)
            .MaximumLength(4000)
            .WithName("Bemerkung")
            .When(Q => Q.DisplayStep == 1);
        });
        // The follow-up measure is created from ResultingMeasurement, so it is needed as soon as
        // the result asks for one.
        RuleSet("Tab3", () =>
        {
            RuleFor(x => x.ResultingMeasurement)
            .NotEmpty()
            .MaximumLength(4000)
            .WithName("Beschreibung der Folgemaßnahme")
            .When(Q => Q.DisplayStep == 3 && Q.State == EffectivenessState.Defined && Q.ResultingMeasure == null);
        });
        RuleSet("All", () =>
        {
            RuleFor(x => x.Remark).MaximumLength(4000)
            .WithName("Bemerkung");

            RuleFor(x => x.ResultingMeasurement).NotEmpty().MaximumLength(4000)
            .WithName("Beschreibung der Folgemaßnahme")
            .When(Q => Q.State == EffectivenessState.Defined && Q.ResultingMeasure == null);
        });
    }
}
