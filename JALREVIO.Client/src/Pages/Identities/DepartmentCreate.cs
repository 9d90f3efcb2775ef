/*
 * Implements the create-department page at /departments/create, open only to users in the
 * AdminWrite role. On initialization it reads the current user's department id and leaves for the
 * departments list if the user already has one. Otherwise it renders a DepartmentForm bound to a
 * fresh Department, wrapped in a cascading IsLoading flag. On a valid submit it sends the
 * department to the repository, clears the form's modified state and goes back. FormComponent,
 * IsLoading, OnBack and OnCancel are not declared here, so they come from BasePageComponent.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace JALREVIO.Client.Pages.Identities
{
    [Authorize]
    [Authorize(Roles = "AdminWrite")]
    [Route("/departments/create")]
    public class DepartmentCreate : BasePageComponent
    {
        [Inject] private AuthenticationStateProvider auth { get; set; }
        [Inject] private NavigationManager nav { get; set; }
        [Inject] private IIdentityRepo repo { get; set; }

        [CascadingParameter(Name = "MessageBox")] protected IMessageBox MessageBox { get; set; }

        /// <summary>
        /// The new, empty entity that the form edits and that OnValidSubmit sends. It is passed by
        /// reference, so the form's edits land directly in it.
        /// </summary>
        private Department item = new Department();

        // Events
        protected override async Task OnInitializedAsync()
        {
            // Require person without department
            try
            {
                var state = await auth.GetAuthenticationStateAsync();
                // The result is nullable. A value means the user is already bound to a department,
                // and this page is only for users who are not.
                var departmentId = state.User.DepartmentId();
                // Loading is cleared before the check, so the flag is already false if navigation
                // happens.
                IsLoading = false;
                if (departmentId.HasValue) // Conflict on existing department id
                {
                    // The relative path resolves against the app's base URI.
                    nav.NavigateTo("departments");
                    return;
                }
            }
            catch (Exception)
            {
                // Any failure reading the authentication state lands here. The flag is still
                // cleared, so the form does not stay in its loading state.
                await MessageBox.Show("Der Bereich konnte nicht erzeugt werden.", "Fehler");
                IsLoading = false;
            }
        }

        private async Task OnValidSubmit()
        {
            // Create department
            try
            {
                await repo.CreateDepartment(item);
                // Resets the edit context's modified flags before leaving, so any later IsModified
                // check sees no pending changes.
                FormComponent.Form.EditContext.MarkAsUnmodified();
                OnBack();
            }
            catch (Exception ex)
            {
                // A 409 Conflict response is reported as a duplicate department name. Any other
                // failure, including an exception with no status code, gets the generic message.
                if (ex is HttpRequestException httpEx && httpEx.StatusCode == HttpStatusCode.Conflict)
                {
                    await MessageBox.Show("Ein Bereich mit dieser Bezeichnung ist bereits vorhanden.", "Fehler");
                }
                else
                {
                    await MessageBox.Show("Der Bereich konnte nicht angelegt werden.", "Fehler");
                }
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Cascades IsLoading under the name "IsLoading" so the form can react to the loading
            // state. The sequence numbers are fixed so that Blazor's diffing can match frames
            // between renders.
            builder.OpenComponent<CascadingValue<bool>>(0);
            builder.AddComponentParameter(1, "Value", IsLoading);
            builder.AddComponentParameter(2, "Name", "IsLoading");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenComponent<DepartmentForm>(4);
                childBuilder.AddComponentParameter(5, "Title", "Bereich anlegen");
                childBuilder.AddComponentParameter(6, "Department", item);
                childBuilder.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create(this, OnValidSubmit));
                childBuilder.AddComponentParameter(8, "OnCancel", EventCallback.Factory.Create(this, OnCancel));
                childBuilder.AddComponentParameter(9, "OnBack", EventCallback.Factory.Create(this, OnBack));
                // Captures the rendered form instance into FormComponent. OnValidSubmit relies on
                // this reference to reach the form's EditContext.
                childBuilder.AddComponentReferenceCapture(10, value => FormComponent = (DepartmentForm)value);
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
