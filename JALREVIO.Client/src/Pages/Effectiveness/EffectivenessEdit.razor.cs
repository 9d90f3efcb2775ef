/*
 * Shows or edits an existing effectiveness check through an EffectivenessWizard under a cascading
 * IsLoading flag. Initialization reads the user, loads the check by the route id, decides readOnly
 * from role and state, preselects its measures and loads all persons. readOnly then drives the
 * wizard's title and Disabled flag. Submitting refuses while a selected measure is still Initial;
 * otherwise it confirms, updates and leaves through OnCancel.
 */
using System.Net;
using System.Security.Claims;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Radzen;

namespace JALREVIO.Client.Pages.Effectiveness
{
    [Route("/effectiveness/edit/{EffectivenessId:int}")]
    [Authorize]
    [AuthorizeRoles("EffectivenessRead", "EffectivenessWrite")]
    public class EffectivenessEdit : BasePageComponent
    {
        [Inject] private NavigationManager nav { get; set; }
        [Inject] IPersonsRepo persRepo { get; set; }
        [Inject] IEffectivenssRepo repo { get; set; }
        [Inject] AuthenticationStateProvider auth { get; set; }

        [CascadingParameter(Name = "MessageBox")] protected IMessageBox MessageBox { get; set; }
        /// <summary>
        /// Filled from the route; the :int constraint keeps non-integer paths from matching this
        /// page.
        /// </summary>
        [Parameter] public int EffectivenessId { get; set; }
        private EffectivenessDTO effectivenessDTO { get; set; } = new();
        /// <summary>
        /// Starts true, so the wizard is disabled until loading decides otherwise, and it stays
        /// disabled if loading fails early.
        /// </summary>
        private bool readOnly = true;
        private List<Person> allPersons = new();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<bool>>(0);
            // Cascaded by name, so descendants declaring IsLoading see it turn false after
            // initialization.
            builder.AddComponentParameter(1, "Value", IsLoading);
            builder.AddComponentParameter(2, "Name", "IsLoading");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<EffectivenessWizard>(4);
                // A reader or a non-New check gets the anzeigen title and a disabled wizard; only
                // a writer on a New check gets the ändern title.
                content.AddComponentParameter(5, "Title", readOnly ? "Wirksamkeitskontrolle anzeigen" : "Wirksamkeitskontrolle ändern");
                content.AddComponentParameter(6, "Disabled", readOnly);
                content.AddComponentParameter(7, "EffectivenessDTO", effectivenessDTO);
                content.AddComponentParameter(8, "AllPersons", allPersons);
                content.AddComponentParameter(9, "OnValidSubmit", EventCallback.Factory.Create(this, OnValidSubmit));
                content.AddComponentParameter(10, "OnCancel", EventCallback.Factory.Create(this, OnCancel));
                content.AddComponentParameter(11, "OnBack", EventCallback.Factory.Create(this, OnBack));
                content.AddComponentReferenceCapture(12, component => FormComponent = (EffectivenessWizard)component);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                var authState = await auth.GetAuthenticationStateAsync();
                var user = authState?.User;

                // Fetched before readOnly is set because the state test reads this DTO; if the
                // fetch throws, readOnly keeps its default true.
                effectivenessDTO = await repo.GetById(EffectivenessId);
                // Editing needs both the EffectivenessWrite role and a check in the New (offen) state; a
                // closed check is read-only even for writers.
                readOnly = !user.IsInRole("EffectivenessWrite") 
                    || effectivenessDTO.State != EffectivenessState.New;

                // Every measure starts selected, so unless the user clears some, all of them go
                // through the Initial check on submit.
                foreach (var measure in effectivenessDTO.MeasureDTOs)
                {
                    measure.Selected = true;
                }

                allPersons = await persRepo.GetAll();
                IsLoading = false;
            }
            catch (Exception)
            {
                // Any failure lands here, leaving readOnly as set so far and clearing IsLoading.
                await MessageBox.Show("Die Wirksamkeitskontrolle konnte nicht geladen werden.", "Fehler");
                IsLoading = false;
            }
        }
        private async Task OnValidSubmit()
        {
            try
            {
                // Only selected measures are checked. If any of them is still Initial (offen), saving stops
                // before the confirmation prompt.
                var selectedMeasures = effectivenessDTO.MeasureDTOs.Where(x => x.Selected == true).ToList();
                // Example: three selected measures with one still Initial show this message, and
                // nothing is saved.
                if (selectedMeasures.Any(x => x.State == MeasureState.Initial))
                {
                    await MessageBox.Show("Es kann keine Wirksamkeitskontrolle für eine Maßnahme mit dem Status 'Offen' angelegt werden.", "Überprüfung") ;
                    return;
                }

                var answer = await MessageBox.Confirm(@"Wollen Sie die Wirksamkeitskontrolle ändern?", "Bestätigung",
                    new ConfirmOptions() { OkButtonText = "Ja", CancelButtonText = "Nein" });
                if (answer == true)
                { 
                    await repo.Update(effectivenessDTO);
                }
                // Runs after the prompt whether the answer was Ja or Nein, but not after the early
                // return or a failed Update.
                OnCancel();
            }
            catch (HttpRequestException ex)
            {
                // BadRequest shows the server's message unless it is blank; every other status
                // shows defaultMessage.
                switch (ex.StatusCode)
                {
                    case HttpStatusCode.BadRequest:
                        await MessageBox.Show(String.IsNullOrWhiteSpace(ex.Message) ? defaultMessage : ex.Message, "Verarbeitungsfehler");
                        break;
                    default:
                        await MessageBox.Show(defaultMessage, "Verarbeitungsfehler");
                        break;
                }
            }
        }
    }
}
