using JALREVIO.Client.Repository;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace JALREVIO.Client.Shared;

/// <summary>
/// EmailErrorIcon for the signed-in user; loads the user's last e-mail error from the server.
/// </summary>
[Authorize]
public partial class EditorEmailErrorIcon
{
    [Inject]
    private IIdentityRepo identityRepo { get; set; } = default!;

    private string? error;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            error = await identityRepo.GetMyLastEmailError();
        }
        catch (Exception)
        {
            // Only a hint: when it cannot be loaded, no icon is shown.
            error = null;
        }
    }
}
