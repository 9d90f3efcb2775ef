/*
 * Person record with name, email, last mail error, optional primary role, department and remark.
 * Description gives a display name, and the validator repeats the column length limits.
 */
using System.ComponentModel.DataAnnotations;
using FluentValidation;

namespace JALREVIO.Shared.Entities;

public class Person : IId, IDepartment
{
    public int                      Id          {get; set;}
    [MaxLength(250)]
    public string                   Lastname    {get; set;}
    [MaxLength(250)]
    public string?                  Firstname   {get; set;} // Vorname
    [MaxLength(250)]
    public string?                  Email           {get; set;} // E-Mail
    [MaxLength(1000)]
    public string?                  LastEmailError  {get;set;}  // für EF System.Net.Mail.SmtpFailedRecipientsException zur Anzeige an den User zurückgemeldet wird. Wird vom System vollautomatisch gesetzt und gecleared

    public int?                     PrimaryRoleId {get; set;}
    public MemberRole?              PrimaryRole   {get;set;}

    public string? Remark        {get;set;}

    public int?                     DepartmentId    { get; set; }   // Verantwortliche
    public Department?               Department { get; set; }

      /// <summary>
      /// Returns "Lastname, Firstname" when a first name is present, otherwise just Lastname. For
      /// example, "A" and "B" give "A, B", while "A" and "" give "A".
      /// </summary>
      public string Description {
        get {
          if (!String.IsNullOrEmpty(Firstname))
            return $"{Lastname}, {Firstname}";

          return Lastname;
        }
      }

}

  public class PersonValidator : AbstractValidator<Person>
  {
    public PersonValidator()
    {
      this.RuleSet("All", ()=> {
        RuleFor(Q=>Q.Lastname).MaximumLength(250).NotEmpty().WithName("Nachname");
        RuleFor(Q=>Q.Firstname).MaximumLength(250).WithName("Vorname");
        // The condition lets null through, but FluentValidation's EmailAddress and MaximumLength
        // accept null, so only non-empty addresses are checked.
        RuleFor(Q=>Q.Email).EmailAddress().MaximumLength(250).WithName("E-Mail").When(Q => Q.Email != "");
        // Remark has no MaxLength attribute, so this 4000-character rule is its only length limit.
        RuleFor(Q=>Q.Remark).MaximumLength(4000).WithName("Bemerkung");
      });
    }
    


  } 
