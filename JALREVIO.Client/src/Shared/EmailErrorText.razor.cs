using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace JALREVIO.Client.Shared;

/// <summary>
/// Shows the last e-mail delivery error (Person/User LastEmailError) in the edit forms.
/// </summary>
[Authorize]
public partial class EmailErrorText
{
    [Parameter]
    public string? Error { get; set; }
}
