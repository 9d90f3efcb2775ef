/*
 * Checks a measure DTO against three FluentValidation rule sets. Tab1 limits the remark to 4000
 * characters when DisplayStep is 1. Tab3 requires a measure description of at most 4000 characters
 * when DisplayStep is 3. All applies both rules whatever the step.
 */
using FluentValidation;
using JALREVIO.Shared.Entities;

namespace JALREVIO.Shared.DTOs;

public class MeasureDTOValidator : AbstractValidator<MeasureDTO>
{
    public MeasureDTOValidator()
    {

        // Every rule sits in a named rule set, so a Validate call that names no rule set checks
        // nothing here.
        RuleSet("Tab1", () =>
        {
            RuleFor(x => x.Remark)
            .MaximumLength(4000)
            .WithName("Bemerkung")
            .When(Q => Q.DisplayStep == 1);
        });
        RuleSet("Tab3", () =>
        {
            RuleFor(x => x.Measurement)
            .NotEmpty()
            .MaximumLength(4000)
            .WithName("Beschreibung der Maßnahme")
            .When(Q => Q.DisplayStep == 3);
        });
        RuleSet("All", () =>
        {
            RuleFor(x => x.Remark).MaximumLength(4000)
            .WithName("Bemerkung");

            RuleFor(x => x.Measurement).NotEmpty().MaximumLength(4000)
            .WithName("Beschreibung der Maßnahme");
        });
    }
}
