/*
 * Base repository over the Person entity, with Create returning a Person.
 */
using JALREVIO.Shared.Entities;

namespace JALREVIO.Client.Repository;

interface IPersonsRepo : IBaseRepository<Person>
{
    Task<Person> Create(Person dataItem);
}
