/*
 * Edits an existing member role: the route supplies MemberRoleId, the role is loaded through the
 * repository, and the loaded object is handed to MemberRoleForm, which edits it in place. The
 * page's IsLoading flag is cascaded under the name "IsLoading" so the form can show its spinner
 * until loading finishes. A valid submit sends the same object to Update, marks the form's edit
 * context unmodified, and calls OnBack. Load or save failures show a message box instead of
 * throwing.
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
[Route("/memberroles/edit/{MemberRoleId:int}")]
public class MemberRoleEdit : BasePageComponent
{
    [CascadingParameter(Name = "MessageBox")] protected IMessageBox MessageBox { get; set; } = null!;

    /// <summary>
    /// The int route constraint means only integer segments match this page; for example,
    /// /memberroles/edit/abc does not route here.
    /// </summary>
    [Parameter] public int MemberRoleId { get; set; }

    [Inject] private NavigationManager nav { get; set; } = null!;
    [Inject] private IMemberRolesRepo repo { get; set; } = null!;

    /// <summary>
    /// The initial empty instance gives the form a non-null model for the first render, which
    /// happens while GetById is still being awaited.
    /// </summary>
    private MemberRole memberrole = new();

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // If loading throws, memberrole keeps the empty placeholder, and the form shows that
            // empty role after the message box.
            memberrole = await repo.GetById(MemberRoleId);
            IsLoading = false;
        }
        catch (Exception)
        {
            await MessageBox.Show($"Die Rolle konnte nicht erstellt werden.", "Fehler");
            // IsLoading is also cleared on failure, so the spinner does not stay up forever.
            IsLoading = false;
        }
    }

    private async Task onValidSubmit()
    {
        try
        {
            // Update receives the very instance the form's text box has been writing into.
            await repo.Update(memberrole);
            FormComponent.Form.EditContext.MarkAsUnmodified();
            OnBack();
        }
        catch (Exception)
        {
            await MessageBox.Show($"Die Rolle konnte nicht gespeichert werden.", "Fehler");
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<bool>>(0);
        builder.AddAttribute(1, "Value", IsLoading);
        builder.AddAttribute(2, "Name", "IsLoading");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MemberRoleForm>(4);
            content.AddAttribute(5, "Title", "Funktion ändern");
            content.AddAttribute(6, "MemberRole", memberrole);
            content.AddAttribute(7, "OnValidSubmit", EventCallback.Factory.Create(this, onValidSubmit));
            content.AddAttribute(8, "OnCancel", EventCallback.Factory.Create(this, OnCancel));
            content.AddAttribute(9, "OnBack", EventCallback.Factory.Create(this, OnBack));
            // This captures the rendered form so onValidSubmit can reach its EditForm after
            // saving.
            content.AddComponentReferenceCapture(10, value => FormComponent = (MemberRoleForm)value);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
