/*
 * Renders the user-creation page for the AdminWrite role. On startup it loads all departments,
 * then hands an empty user DTO and the department list to a UserForm wrapped in a cascading
 * IsLoading flag. On a valid submit it sends the DTO to the identity repository and shows the
 * returned password. It then resets the form's edit state and leaves through OnBack, and any load
 * or save failure is reported through the cascaded MessageBox.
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
    [Route("/users/create")]
    [Authorize]
    [Authorize(Roles = "AdminWrite")]
    public class UserCreate : BasePageComponent
    {
        [Inject] private NavigationManager nav { get; set; } = null!;
        [Inject] private IIdentityRepo repo { get; set; } = null!;
        [CascadingParameter(Name = "MessageBox")] protected IMessageBox MessageBox { get; set; } = null!;

        /// <summary>
        /// Passed to UserForm by reference, so the form's edits land in this object, which
        /// OnValidSubmit then sends.
        /// </summary>
        private ApplicationUserDTO item = new ApplicationUserDTO();
        private List<Department> allDepts = new List<Department>();

        protected override async Task OnInitializedAsync()
        {
            try
            {
                allDepts = await repo.GetAllDepartments();
                // IsLoading is cleared in both branches so the cascaded flag drops even when
                // loading fails, leaving allDepts empty.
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
                // CreateUser returns the generated password as a string, and this message is the
                // only place it is shown.
                string p = await repo.CreateUser(item);
                await MessageBox.Show($"Der Benutzer wurde erstellt, das neue Kennwort lautet: \"{p}\". Bitte weisen Sie den Benutzer darauf hin, das Kennwort nach der ersten Anmeldung zu ändern.", "Benutzer angelegt");
                // Resets the modified state before OnBack, so the form no longer counts as changed
                // when the page is left.
                FormComponent.Form.EditContext!.MarkAsUnmodified();
                OnBack();
            }
            catch (Exception ex)
            {
                // A 409 Conflict means the user name is taken; any other exception, including one
                // without a status code, gets the generic failure message.
                if (ex is HttpRequestException hre && hre.StatusCode == HttpStatusCode.Conflict)
                    await MessageBox.Show("Ein Benutzer mit diesem Namen ist bereits vorhanden.", "Fehler");
                else
                    await MessageBox.Show("Der Benutzer konnte nicht erstellt werden.", "Fehler");
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers 0 to 11 are fixed literals, as Blazor's diffing requires; UserForm
            // sits inside a CascadingValue named IsLoading so it can read the loading flag.
            builder.OpenComponent<CascadingValue<bool>>(0);
            builder.AddComponentParameter(1, "Value", IsLoading);
            builder.AddComponentParameter(2, "Name", "IsLoading");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(formBuilder =>
            {
                formBuilder.OpenComponent<UserForm>(4);
                formBuilder.AddComponentParameter(5, "Title", "Benutzer anlegen");
                formBuilder.AddComponentParameter(6, "User", item);
                formBuilder.AddComponentParameter(7, "AllDepartments", (IEnumerable<Department>)allDepts);
                formBuilder.AddComponentParameter(8, "OnValidSubmit", EventCallback.Factory.Create(this, new Func<Task>(OnValidSubmit)));
                formBuilder.AddComponentParameter(9, "OnCancel", EventCallback.Factory.Create(this, new Action(OnCancel)));
                formBuilder.AddComponentParameter(10, "OnBack", EventCallback.Factory.Create(this, new Action(OnBack)));
                // Stores the rendered UserForm in FormComponent, which OnValidSubmit uses to reach
                // its EditContext.
                formBuilder.AddComponentReferenceCapture(11, value => FormComponent = (UserForm)value);
                formBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
