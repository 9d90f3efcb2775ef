/*
 * Named subdivision. Its validator's "All" rule set requires a non-empty description of at most
 * 250 characters.
 */
using System.ComponentModel.DataAnnotations;
using FluentValidation;

namespace JALREVIO.Shared.Entities;

public class Subdivision : IId
{
  public int      Id    {get; set;}
  [MaxLength(250)]
  public string   Description    {get; set;}
}


  public class SubdivisionValidator : AbstractValidator<Subdivision>
  {
    public SubdivisionValidator()
    {
      this.RuleSet("All", ()=> {
        RuleFor(Q=>Q.Description).MaximumLength(250).WithName("Bezeichnung").NotEmpty();
      });
    }

  } 
