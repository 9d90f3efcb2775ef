using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace JALREVIO.Client.Shared;

/// <summary>
/// Marks an e-mail address whose last delivery failed (Person/User LastEmailError).
/// </summary>
[Authorize]
public partial class EmailErrorIcon
{
    [Parameter]
    public string? Error { get; set; }
}
