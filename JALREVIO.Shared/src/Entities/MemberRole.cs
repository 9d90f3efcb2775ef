/*
 * Role that Person.PrimaryRole refers to. Its validator requires a non-empty description within
 * the 250-character column limit.
 */
using System.ComponentModel.DataAnnotations;
using FluentValidation;

namespace JALREVIO.Shared.Entities;

/// <summary>
///   Rolle der einem Mitglied zugewiesen wird:
/// </summary>
public class MemberRole : IId
{

    public int                     Id          {get; set;}
    [MaxLength(250)]
    public string                  Description {get; set;}

}

public class MemberRoleValidator : AbstractValidator<MemberRole>
{
    public MemberRoleValidator()
    {
      // Rules inside a named rule set run only when the caller requests "All"; a plain Validate
      // call skips them.
      this.RuleSet("All", ()=> {
        RuleFor(Q=>Q.Description).MaximumLength(250).WithName("Bezeichnung").NotEmpty();
      });
    }
} 
