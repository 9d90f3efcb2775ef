/*
 * Creates an effectiveness check by rendering an EffectivenessWizard under a cascading IsLoading
 * flag and passing it a new EffectivenessDTO, all persons, and the submit, cancel and back
 * callbacks. Initialization prefills the DTO with today's date. When LocalRepo holds a measure
 * list under MeasuresToEffectiveness, it also adds those measures and their file entries.
 * Submitting confirms, clears the hand-over keys, creates the check and returns to the list, using
 * the wizard reference captured during rendering.
 */
using System.Net;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Radzen;

namespace JALREVIO.Client.Pages.Effectiveness
{
    [Route("/effectiveness/create")]
    [Authorize]
    [Authorize(Roles = "EffectivenessWrite")]
    public class EffectivenessCreate : BasePageComponent
    {
        [Inject] private NavigationManager nav { get; set; }
        [Inject] IPersonsRepo persRepo { get; set; }
        [Inject] IIdentityRepo identRepo { get; set; }
        [Inject] IEffectivenssRepo repo { get; set; }
        [Inject] LocalRepo local { get; set; }

        /// <summary>
        /// Replaced during initialization; this is the object handed to the wizard and the one
        /// OnValidSubmit sends.
        /// </summary>
        private EffectivenessDTO effectivenessDTO { get; set; } = new();
        private List<Person> allPersons = new();
        [CascadingParameter(Name = "MessageBox")] protected IMessageBox MessageBox { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals so Blazor's diffing can match frames across
            // renders; the flag is cascaded under the name IsLoading.
            builder.OpenComponent<CascadingValue<bool>>(0);
            builder.AddComponentParameter(1, "Value", IsLoading);
            builder.AddComponentParameter(2, "Name", "IsLoading");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<EffectivenessWizard>(4);
                content.AddComponentParameter(5, "Title", "Wirksamkeitskontrolle anlegen");
                content.AddComponentParameter(6, "EffectivenessDTO", effectivenessDTO);
                content.AddComponentParameter(7, "AllPersons", allPersons);
                content.AddComponentParameter(8, "OnValidSubmit", EventCallback.Factory.Create(this, OnValidSubmit));
                content.AddComponentParameter(9, "OnCancel", EventCallback.Factory.Create(this, OnCancel));
                content.AddComponentParameter(10, "OnBack", EventCallback.Factory.Create(this, OnBack));
                // OnValidSubmit dereferences FormComponent with !, so a submit relies on this
                // capture having run.
                content.AddComponentReferenceCapture(11, component => FormComponent = (EffectivenessWizard)component);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Drops the time part, so 14:35 today becomes 00:00 today.
                effectivenessDTO = new EffectivenessDTO { FinishedDate = DateTime.Now.Date };
                // A missing key and a value of another type both fall through to the empty measure
                // list.
                if (local.TryGetValue("MeasuresToEffectiveness", out var data) 
                    && data is List<MeasureDTO> measures)
                {
                    // Flattens the file entries of all measures into one list; two measures with
                    // two entries each give four entries, in measure order.
                    effectivenessDTO.EffectivenessFileEntries = measures.SelectMany(x => x.MeasuresFileEntries)
                        .Select(x => new EffectivenessFileEntries
                        {
                            FileEntryId = x.FileEntryId,
                            FileEntry = x.FileEntry,
                            DefectId = x.DefectId,
                            MeasureId = x.MeasureId,
                        }).ToList();
                    effectivenessDTO.MeasureDTOs = measures;
                }
                else
                {
                    effectivenessDTO.MeasureDTOs = new List<MeasureDTO>();
                }
                // IsLoading is cleared on success and on failure, so the wizard leaves its loading
                // state either way.
                allPersons = await persRepo.GetAll();
                IsLoading = false;
            }
            catch (Exception)
            {
                // Any failure, the person lookup included, ends here with the DTO only as far as
                // it was built.
                await MessageBox.Show("Notwendige Daten konnten nicht geladen werden.", "Fehler");
                IsLoading = false;
            }
        }
        private async Task OnValidSubmit()
        {
            try
            {
                var answer = await MessageBox.Confirm("Möchten Sie die Wirksamkeitskontrolle anlegen?", "Bestätigung",
                    new ConfirmOptions() { OkButtonText = "Ja", CancelButtonText = "Nein" });
                // Any answer other than true leaves the stored keys and the page as they are.
                if (answer == true)
                {
                    // The hand-over keys are removed before the server call, so they are gone
                    // even if Create then throws.
                    local.Remove("MeasuresToEffectiveness");
                    local.Remove("DefectToEffectiveness");

                    await repo.Create(effectivenessDTO);

                    // The server returns no id, so the page goes back to the list; marked
                    // unmodified first, so the unsaved-changes check lets the navigation through.
                    FormComponent!.Form.EditContext!.MarkAsUnmodified();
                    nav.NavigateTo("/effectiveness");
                }
            }
            catch (HttpRequestException ex)
            {
                // Only HTTP errors are caught here: BadRequest shows the server's message when it
                // is not blank, and other codes show defaultMessage.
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
