/*
 * Wraps a Person with selection state and an optional member role, copying only the Id and names.
 */
using JALREVIO.Shared.Entities;

namespace JALREVIO.Client.Pages;

public class SelectablePerson : Person
{
    public bool Selected { get; set; }
    public int? MemberRoleId { get; set; }

    public SelectablePerson(Person person)
    {
        Id = person.Id;
        Lastname = person.Lastname;
        Firstname = person.Firstname;
    }
}
