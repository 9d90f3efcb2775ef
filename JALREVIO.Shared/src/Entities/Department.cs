using FluentValidation;

namespace JALREVIO.Shared.Entities;

/// <summary>
/// Department (Bereich). Users and data carrying a DepartmentId are limited to it.
/// </summary>
public class Department : IId
{
    public int      Id          {get; set;}
    public string?  Description {get; set;}
}

/// <summary>
/// The rules are in no rule set: the department form validates only rules outside rule sets, the
/// server both. A description is required.
/// </summary>
public class DepartmentValidator : AbstractValidator<Department>
{
    public DepartmentValidator()
    {
        RuleFor(Q=>Q.Description).MaximumLength(250).WithName("Bezeichnung").NotEmpty();
    }
}
