/*
 * Implements the edit-department page at /departments/edit/{id}, open only to users in the
 * AdminWrite role. On initialization it checks that a user bound to a department is editing only
 * that department, then loads the department by the route id. The loaded entity is bound to a
 * DepartmentForm inside a cascading IsLoading flag. A valid submit saves it through the
 * repository, clears the form's modified state and goes back. Load and save errors are reported
 * through the cascaded message box.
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
    [Route("/departments/edit/{DepartmentId:int}")]
    public class DepartmentEdit : BasePageComponent
    {
        [Inject] private AuthenticationStateProvider auth { get; set; }
        [Inject] private NavigationManager nav { get; set; }
        [Inject] private IIdentityRepo repo { get; set; }

        [CascadingParameter(Name = "MessageBox")] protected IMessageBox MessageBox { get; set; }

        /// <summary>
        /// Filled from the {DepartmentId:int} route segment. The int constraint means a non-numeric
        /// segment does not match this route at all.
        /// </summary>
        [Parameter] public int DepartmentId { get; set; } = 0;

        /// <summary>
        /// Starts as an empty Department so the form has something to render before loading
        /// finishes, or if loading fails. It is then replaced by the repository's result.
        /// </summary>
        private Department item = new Department();

        // Events
        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Check if the current user's department safisfies the parameter
                var state = await auth.GetAuthenticationStateAsync();
                var departmentId = state.User.DepartmentId();
                // A user bound to a department may edit only that department. For example, user
                // department 3 with route id 5 is rejected. A user with no department may open any
                // id.
                if (departmentId.HasValue && departmentId != DepartmentId)
                {
                    // Thrown only to jump into the catch below. The user then sees the load-error
                    // message and the form keeps the empty entity.
                    throw new NotSupportedException();
                }

                // Get the department
                item = await repo.GetDepartmentById(DepartmentId);
                IsLoading = false;
            }
            catch (Exception)
            {
                await MessageBox.Show("Der Bereich konnte nicht geladen werden.", "Fehler");
                // Clears loading on failure as well, so the form is not left waiting.
                IsLoading = false;
            }
        }

        private async Task OnValidSubmit()
        {
            // Save department
            try
            {
                await repo.EditDepartment(item);
                // Clears modified flags before leaving, so the edit context no longer reports
                // pending changes.
                FormComponent.Form.EditContext.MarkAsUnmodified();
                OnBack();
            }
            catch (Exception ex)
            {
                // A 409 Conflict means another department already has this name. Any other error
                // shows the generic save-failure message.
                if (ex is HttpRequestException httpEx && httpEx.StatusCode == HttpStatusCode.Conflict)
                {
                    await MessageBox.Show("Ein Bereich mit dieser Bezeichnung ist bereits vorhanden.", "Fehler");
                }
                else
                {
                    await MessageBox.Show("Der Bereich konnte nicht gespeichert werden.", "Fehler");
                }
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<bool>>(0);
            builder.AddComponentParameter(1, "Value", IsLoading);
            builder.AddComponentParameter(2, "Name", "IsLoading");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenComponent<DepartmentForm>(4);
                childBuilder.AddComponentParameter(5, "Title", "Bereich ändern");
                childBuilder.AddComponentParameter(6, "Department", item);
                childBuilder.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create(this, OnValidSubmit));
                childBuilder.AddComponentParameter(8, "OnCancel", EventCallback.Factory.Create(this, OnCancel));
                childBuilder.AddComponentParameter(9, "OnBack", EventCallback.Factory.Create(this, OnBack));
                // Keeps a reference to the rendered form so OnValidSubmit can access its
                // EditContext.
                childBuilder.AddComponentReferenceCapture(10, value => FormComponent = (DepartmentForm)value);
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
