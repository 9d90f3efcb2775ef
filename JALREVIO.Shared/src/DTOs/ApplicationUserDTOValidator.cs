/*
 * Checks an ApplicationUserDTO: the name is required, limited to 250 characters and to a fixed
 * character set, and the e-mail is checked only when one is given. A separate "Warnings" rule set
 * reports conflicting rights as warnings instead of errors.
 */
using FluentValidation;

namespace JALREVIO.Shared.DTOs
{
  public class ApplicationUserDTOValidator : AbstractValidator<ApplicationUserDTO>
  {
    public ApplicationUserDTOValidator()
    {
      RuleFor(Q => Q.Name)
        .NotEmpty()
        .MaximumLength(250).WithName("Name");

      RuleFor(Q => Q.Name)
        .Matches("^[a-zA-Z0-9-_@+]*$")
        .WithMessage("Der Name darf nur Buchstaben (ohne Umlaute), Ziffern sowie die Sonderzeichen +-_@ enthalten!");

      // The When condition guards both validators before it, so a null or empty e-mail passes.
      RuleFor(Q => Q.Email)
        .EmailAddress()
        .MaximumLength(250).WithName("E-Mail")
        .When(Q => !string.IsNullOrEmpty(Q.Email));

      RuleSet("Warnings", () =>
      {
        // Passes if MasterdataRight is not None, or if all five other rights are None; for
        // example, no master data right combined with a defects right produces the warning.
        RuleFor(Q => Q.Rights)
          .Must((Q, _) => 
            Q.MasterdataRight != RightsSettings.None
            || (Q.PayingOfficeRight == RightsSettings.None
              && Q.ChecklistsRight == RightsSettings.None
              && Q.DefectsRight == RightsSettings.None
              && Q.ActionsRight == RightsSettings.None
              && Q.EffectivenessRight == RightsSettings.None
            )
          )
          .WithMessage("Ohne mindestens Leserecht auf die Stammdaten können die anderen fachlichen Module nicht bearbeitet werden.")
          .WithSeverity(FluentValidation.Severity.Warning);
      });

    }
  }
}
