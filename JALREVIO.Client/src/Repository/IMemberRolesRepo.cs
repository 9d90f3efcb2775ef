/*
 * Base repository over the MemberRole entity, with Create returning a MemberRole.
 */
using JALREVIO.Shared.Entities;

namespace JALREVIO.Client.Repository;

interface IMemberRolesRepo : IBaseRepository<MemberRole>
{
    Task<MemberRole> Create(MemberRole dataItem);
}
