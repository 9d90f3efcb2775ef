using FluentValidation;

namespace JALREVIO.Shared.Others;

/// <summary>
/// Password change of the signed-in user. Name must be the user's own name.
/// </summary>
public class ChangePasswordDTO
{
    public string? Name            { get; set; }
    public string? OldPassword     { get; set; }
    public string? Password        { get; set; }
    public string? ConfirmPassword { get; set; }
}

/// <summary>
/// The rules are in no rule set: the page validates only rules outside rule sets, the server both.
/// The new password must be given twice alike.
/// Name has no rule: the page sets it only on submit, and the server compares it with the signed-in user.
/// </summary>
public class ChangePasswordDTOValidator : AbstractValidator<ChangePasswordDTO>
{
    public ChangePasswordDTOValidator()
    {
        RuleFor(Q=>Q.OldPassword).NotEmpty().WithName("Aktuelles Kennwort");
        RuleFor(Q=>Q.Password).NotEmpty().WithName("Neues Kennwort");
        RuleFor(Q=>Q.ConfirmPassword).NotEmpty().Equal(Q=>Q.Password)
          .WithMessage("Die Kennwörter stimmen nicht überein.").WithName("Neues Kennwort wiederholen");
    }
}
