/*
 * Lets a signed-in user change their password: a valid submit stamps the current user's name onto
 * the request, sends it through the repository, clears the form's modified state and goes back,
 * while any failure shows an error box instead. IsLoading is raised for the call and cleared on
 * both paths.
 */
using Blazored.FluentValidation;

using FluentValidation;

using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.Others;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace JALREVIO.Client.Pages.Authentication;

[Authorize]
[Route("/authentication/changepassword")]
public partial class ChangePassword : BasePageComponent, IFormComponent
{
    [CascadingParameter(Name = "MessageBox")]
    protected IMessageBox? MessageBox { get; set; }
    private FluentValidationValidator? validator;
    private ChangePasswordDTO changePasswordDTO = new();

    public EditForm? Form { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // Set before base initialization so that onValidSubmit can reach this page's EditForm
        // through FormComponent.
        FormComponent = this;
        await base.OnInitializedAsync();
        IsLoading = false;
    }

    private async Task onValidSubmit()
    {
        try
        {
            IsLoading = true;
            AuthenticationState authstate = await auth.GetAuthenticationStateAsync();
            // The name comes from the authenticated identity, not from form input.
            changePasswordDTO.Name = authstate.User.Identity!.Name;
            await repo.ChangePassword(changePasswordDTO);
            FormComponent.Form!.EditContext!.MarkAsUnmodified();
            IsLoading = false;
            OnBack();
        }
        catch(Exception)
        {
            await MessageBox!.Show("Das Kennwort konnte nicht geändert werden.", "Fehler");
            IsLoading = false;
        }
    }
   
    private bool isModelValid(object? model)
    {
        if (model is ChangePasswordDTO dto)
        {
            var validator = new ChangePasswordDTOValidator();
            // Runs the validator's rules that sit outside any rule set; any other model type
            // counts as invalid.
            var result = validator.Validate(ValidationContext<ChangePasswordDTO>.CreateWithOptions(dto, x => x.IncludeRulesNotInRuleSet()));
            return result.IsValid;
        }
        return false;
    }
}
