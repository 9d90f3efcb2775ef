/*
 * Shows or edits an existing measure, chosen by the integer route id, in the same MeasureWizard
 * used for creation. Initialization reads the authentication state, loads the measure, decides
 * read-only mode from the user's role and the measure's state, marks every linked defect as
 * selected and loads persons. Any failure shows an error and still ends loading. The read-only
 * flag drives both the wizard title and its Disabled parameter. Saving sends the whole DTO through
 * Update. Closing fills a separate close DTO in a dialog and sends it with the route id. Both
 * successful paths clear the form's modified state before returning to the list.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Net;
using System.Security.Claims;
using Blazored.FluentValidation;
using FluentValidation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;
using Radzen;

namespace JALREVIO.Client.Pages.DefectsAndMeasures
{
    [Authorize]
    [AuthorizeRoles("MeasuresRead", "MeasuresWrite")]
    [Route("/measures/edit/{MeasureId:int}")]
    public partial class MeasureEdit : BasePageComponent
    {
        [Inject] DialogService dlg { get; set; } = null!;
        [Inject] NavigationManager nav { get; set; } = null!;
        [Inject] IPersonsRepo persRepo { get; set; } = null!;
        [Inject] IIdentityRepo identRepo { get; set; } = null!;
        [Inject] IMeasuresRepo repo { get; set; } = null!;
        [Inject] LocalRepo local { get; set; } = null!;
        [CascadingParameter(Name = "MessageBox")] protected IMessageBox MessageBox { get; set; } = null!;
        [Inject] AuthenticationStateProvider auth { get; set; } = null!;

        /// <summary>
        /// Bound from the route segment; the :int constraint means only integer ids reach this
        /// page. It is used both for loading and for the close request.
        /// </summary>
        [Parameter] public int MeasureId { get; set; }
        private MeasureDTO measureDTO = new MeasureDTO();

        /// <summary>
        /// Starts as true, so the first render before loading finishes, or a render after a failed
        /// load, shows the form disabled.
        /// </summary>
        private bool readOnly = true;
        private List<Department> allDepts = new();
        private List<Person> allPersons = new();
        private List<JALREVIO.Shared.Entities.Location> allLocs = new();
        private List<PayingOfficeDTO> allPOs = new();
        private List<MemberRole> allMemberRoles = new();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<bool>>(0);
            builder.AddComponentParameter(1, "Value", IsLoading);
            builder.AddComponentParameter(2, "Name", "IsLoading");
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MeasureWizard>(4);
                // Title and Disabled both follow readOnly, so a closed measure or a reader without
                // write rights sees the display title and locked inputs.
                content.AddComponentParameter(5, "Title", readOnly ? "Maßnahme anzeigen" : "Maßnahme ändern");
                content.AddComponentParameter(6, "Disabled", readOnly);
                content.AddComponentParameter(7, "MeasureDTO", measureDTO);
                content.AddComponentParameter(8, "AllPersons", allPersons);
                content.AddComponentParameter(9, "OnValidSubmit", EventCallback.Factory.Create(this, OnValidSubmit));
                content.AddComponentParameter(10, "OnCancel", EventCallback.Factory.Create(this, OnCancel));
                content.AddComponentParameter(11, "OnBack", EventCallback.Factory.Create(this, OnBack));
                content.AddComponentParameter(12, "OnMeasureClose", EventCallback.Factory.Create(this, OnMeasureClose));
                content.AddComponentReferenceCapture(13, component => FormComponent = (MeasureWizard)component);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                var state = await auth.GetAuthenticationStateAsync();
                ClaimsPrincipal user = state?.User;
                // If GetById throws, the assignment does not happen, measureDTO keeps its empty
                // instance and readOnly stays true.
                measureDTO = await repo.GetById(MeasureId);
                // The form is read-only for users without MeasuresWrite and for measures that are
                // closed (Defined, or Effective once checked), even when the user may write.
                readOnly = (!user.IsInRole("MeasuresWrite")) ||
                    (measureDTO.State == MeasureState.Defined) ||
                    (measureDTO.State == MeasureState.Effective);      
                // Sets Selected to true on every defect already linked to the measure, so a
                // selection grid bound to Selected shows them all checked.
                foreach (var defect in measureDTO.DefectDTOs)
                    defect.Selected = true;
                allPersons = await persRepo.GetAll();             
                IsLoading = false;
            }
            catch (Exception ex)
            {
                await MessageBox.Show("Notwendige Daten konnten nicht geladen werden.", "Fehler");
                IsLoading = false;
            }

        }
        /// <summary>
        /// The status-filtered catches come before the general HttpRequestException catch, because
        /// the first matching catch handles the exception.
        /// </summary>
        async Task OnValidSubmit()
        {
            try
            {
                // measureDTO was loaded by the route id, so its Id addresses the same measure.
                await repo.Update(measureDTO);
                // Marked unmodified before leaving, so the unsaved-changes check lets the
                // navigation through.
                FormComponent!.Form.EditContext!.MarkAsUnmodified();
                nav.NavigateTo("/measures");
            }
            catch (HttpRequestException ex) when (ex.StatusCode == HttpStatusCode.BadRequest)
            {
                // A BadRequest response gets this fixed text rather than the exception message.
                await MessageBox.Show("Problem während der Datenübertragung.", "Fehler");
            }
            catch (HttpRequestException ex) when (ex.StatusCode == HttpStatusCode.Forbidden)
            {
                await MessageBox.Show("Keine Berechtigung.", "Fehler");    
            }
            catch (HttpRequestException ex)
            {
                // The server's text is shown when it sent one.
                await MessageBox.Show(
                    string.IsNullOrWhiteSpace(ex.Message) ? "Maßnahme konnte nicht geändert werden." : ex.Message,
                    "Fehler");
            }
            catch (Exception)
            {
                await MessageBox.Show("Maßnahme konnte nicht geändert werden.", "Fehler");
            }
        }

        /// <summary>
        /// Same close flow as on the measures list: the dialog fills the DTO, Close sends it, and
        /// the page returns to the list. Changes not yet saved in the form are dropped.
        /// </summary>
        async Task OnMeasureClose()
        {
            // A new close DTO is created on each call, so values from a cancelled dialog do not
            // carry over. The dialog receives this object as its "Dto" parameter, and the same
            // object is then sent to Close.
            MeasureCloseDTO dto = new MeasureCloseDTO();
            // Overlay click and Esc are turned off, so the dialog ends only through its own
            // controls or the close icon.
            var box = await dlg.OpenAsync<CloseDialog>("Maßnahme abschließen",
                new Dictionary<string, object>() { { "Dto", dto } },
                new DialogOptions() { Width = "600px", Height = "300px", Resizable = true, Draggable = true,
                    ShowClose = true, CloseDialogOnOverlayClick = false, CloseDialogOnEsc = false });
            // The close request runs only when the dialog returned exactly true. Any other result,
            // including none, leaves the measure untouched.
            if (box == true)
            {
                // Request and navigation run together inside ModalTaskWithErrorMessage, which
                // receives this text for the failure case. Navigation is reached only after Close
                // returns.
                await ModalTaskWithErrorMessage(async () =>
                {
                    // The close request uses the route id rather than a field of the loaded DTO.
                    await repo.Close(MeasureId, dto);
                    FormComponent!.Form.EditContext!.MarkAsUnmodified();
                    nav.NavigateTo("/measures");
                }, "Der Abschluss konnte nicht durchgeführt werden.");
            }
        }
    }
}
