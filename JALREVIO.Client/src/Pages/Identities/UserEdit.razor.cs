/*
 * Renders the user-edit page for the AdminWrite role, with the user id taken from the route. On
 * startup it fetches that user and then all departments, and passes both to a UserForm wrapped in
 * a cascading IsLoading flag. A valid submit sends the edited DTO back through the identity
 * repository, resets the form's edit state and leaves through OnBack. Failures go to the cascaded
 * MessageBox.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Net;

namespace JALREVIO.Client.Pages.Identities
{
    [Route("/users/edit/{UserId}")]
    [Authorize]
    [Authorize(Roles = "AdminWrite")]
    public class UserEdit : BasePageComponent
    {
        [Inject] private NavigationManager nav { get; set; } = null!;
        [Inject] private IIdentityRepo repo { get; set; } = null!;
        [Parameter] public string UserId { get; set; } = null!;
        [CascadingParameter(Name = "MessageBox")] protected IMessageBox MessageBox { get; set; } = null!;

        /// <summary>
        /// Replaced by the fetched user on load; if that fetch fails, this empty DTO stays bound to
        /// the form.
        /// </summary>
        private ApplicationUserDTO item = new ApplicationUserDTO();
        private List<Department> allDepts = new List<Department>();

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Order matters: if GetUserById throws, departments are never requested and both
                // fields keep their initial values; if only GetAllDepartments throws, the user is
                // shown with an empty department list.
                item = await repo.GetUserById(UserId);
                allDepts = await repo.GetAllDepartments();
                IsLoading = false;
            }
            catch (Exception)
            {
                await MessageBox.Show("Notwendige Daten konnten nicht geladen werden.", "Fehler");
                IsLoading = false;
            }
        }

        private async Task OnValidSubmit()
        {
            try
            {
                await repo.EditUser(item);
                // Cleared before OnBack so the saved form no longer counts as modified.
                FormComponent.Form.EditContext!.MarkAsUnmodified();
                OnBack();
            }
            catch (Exception ex)
            {
                // A 409 Conflict means the edited name clashes with an existing user; every other
                // failure gets the generic save error.
                if (ex is HttpRequestException hre && hre.StatusCode == HttpStatusCode.Conflict)
                    await MessageBox.Show("Ein Benutzer mit diesem Namen ist bereits vorhanden.", "Fehler");
                else
                    await MessageBox.Show("Der Benutzer konnte nicht gespeichert werden.", "Fehler");
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<bool>>(0);
            builder.AddComponentParameter(1, "Value", IsLoading);
            builder.AddComponentParameter(2, "Name", "IsLoading");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(formBuilder =>
            {
                formBuilder.OpenComponent<UserForm>(4);
                formBuilder.AddComponentParameter(5, "Title", "Benutzer ändern");
                formBuilder.AddComponentParameter(6, "User", item);
                formBuilder.AddComponentParameter(7, "AllDepartments", (IEnumerable<Department>)allDepts);
                formBuilder.AddComponentParameter(8, "OnValidSubmit", EventCallback.Factory.Create(this, new Func<Task>(OnValidSubmit)));
                formBuilder.AddComponentParameter(9, "OnCancel", EventCallback.Factory.Create(this, new Action(OnCancel)));
                formBuilder.AddComponentParameter(10, "OnBack", EventCallback.Factory.Create(this, new Action(OnBack)));
                // FormComponent is set by this capture when the form renders, before any submit,
                // and the save path relies on it to reach the EditContext.
                formBuilder.AddComponentReferenceCapture(11, value => FormComponent = (UserForm)value);
                formBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
