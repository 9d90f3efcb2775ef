using Microsoft.AspNetCore.Authorization;

namespace JALREVIO.Client.Pages;

[Authorize]
[AllowAnonymous]
public partial class NotFound
{
}
