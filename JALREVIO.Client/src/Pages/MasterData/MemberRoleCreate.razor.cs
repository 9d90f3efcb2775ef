/*
 * Creates a new member role: the page starts with an empty MemberRole and renders MemberRoleForm
 * around that same instance, so whatever the user types lands directly in the object the page
 * later saves. The page's IsLoading flag is cascaded under the name "IsLoading", which
 * MemberRoleForm uses to decide whether its spinner is shown. On a valid submit the role goes to
 * the repository's Create, the form's edit context is marked unmodified, and OnBack is called. A
 * failed save shows a message box and leaves the user on the form with the entered values intact.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Client.Shared;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;
using System.Security.Claims;

namespace JALREVIO.Client.Pages.MasterData;

[Microsoft.AspNetCore.Authorization.Authorize]
[Microsoft.AspNetCore.Authorization.Authorize(Roles = "MasterdataWrite")]
[Route("/memberroles/create")]
public class MemberRoleCreate : BasePageComponent
{
    [CascadingParameter(Name = "MessageBox")] protected IMessageBox MessageBox { get; set; } = null!;

    [Inject] private NavigationManager nav { get; set; } = null!;
    [Inject] private IMemberRolesRepo repo { get; set; } = null!;

    private MemberRole memberrole = new();

    protected override async Task OnInitializedAsync()
    {
        try
        {
            memberrole = new();
            // Clearing IsLoading is what lets the cascaded value switch MemberRoleForm from its
            // spinner to the editable content.
            IsLoading = false;
        }
        catch (Exception)
        {
            await MessageBox.Show($"Die Rolle konnte nicht erstellt werden.", "Fehler");
            IsLoading = false;
        }
    }

    private async Task onValidSubmit()
    {
        try
        {
            await repo.Create(memberrole);
            // Clears the edit context's modified state so the just-saved values no longer count as
            // pending edits before the page leaves.
            FormComponent.Form.EditContext.MarkAsUnmodified();
            OnBack();
        }
        catch (Exception)
        {
            // The role object is not reset here, so the user can correct the input and submit
            // again.
            await MessageBox.Show($"Die Rolle konnte nicht gespeichert werden.", "Fehler");
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The cascaded value is rebuilt on every render, so a change to IsLoading reaches the form
        // on the next render.
        builder.OpenComponent<CascadingValue<bool>>(0);
        builder.AddAttribute(1, "Value", IsLoading);
        builder.AddAttribute(2, "Name", "IsLoading");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MemberRoleForm>(4);
            content.AddAttribute(5, "Title", "Neue Funktion");
            content.AddAttribute(6, "MemberRole", memberrole);
            content.AddAttribute(7, "OnValidSubmit", EventCallback.Factory.Create(this, onValidSubmit));
            content.AddAttribute(8, "OnCancel", EventCallback.Factory.Create(this, OnCancel));
            content.AddAttribute(9, "OnBack", EventCallback.Factory.Create(this, OnBack));
            // FormComponent is only set once the form has rendered; onValidSubmit depends on it to
            // reach the form's EditForm.
            content.AddComponentReferenceCapture(10, value => FormComponent = (MemberRoleForm)value);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
