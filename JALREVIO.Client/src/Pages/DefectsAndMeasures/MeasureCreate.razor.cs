/*
 * Creates a new measure through a MeasureWizard form. Initialization builds a fresh DTO with
 * today's date as target date. If the local store holds a defect list under "DefectsToMeasure", it
 * attaches those defects and copies their file entries into the measure, then loads all persons
 * for the wizard. The render tree cascades the loading flag, passes the DTO, persons and callbacks
 * to the wizard, and captures the wizard instance so the submit handler can reach its EditContext.
 * A valid submit sends the DTO to the repository and returns to the measures list; failures show a
 * message and keep the user on the form.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Shared;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Authorization;
using System.Net;
using System.Security.Claims;
using System.Text.Json;
using Blazored.FluentValidation;
using FluentValidation;
using Radzen;
using Radzen.Blazor;
namespace JALREVIO.Client.Pages.DefectsAndMeasures;

[Authorize]
[Authorize(Roles = "MeasuresWrite")]
[Route("/measures/create")]
public class MeasureCreate() : BasePageComponent
{
    [Inject] NavigationManager nav { get; set; } = null!;
    [Inject] IPersonsRepo persRepo { get; set; } = null!;
    [Inject] IIdentityRepo identRepo { get; set; } = null!;
    [Inject] IMeasuresRepo repo { get; set; } = null!;
    [Inject] LocalRepo local { get; set; } = null!;
    [CascadingParameter(Name = "MessageBox")] protected IMessageBox MessageBox { get; set; } = null!;

    private MeasureDTO measureDTO = new MeasureDTO();
    private List<Person> allPersons = new();
    private List<JALREVIO.Shared.Entities.Location> allLocs = new();
    private List<PayingOfficeDTO> allPOs = new();
    private List<MemberRole> allMemberRoles = new();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The wizard is wrapped in a CascadingValue named "IsLoading", so descendants reading that
        // cascade get the current flag on each render.
        builder.OpenComponent<CascadingValue<bool>>(0);
        builder.AddComponentParameter(1, "Value", IsLoading);
        builder.AddComponentParameter(2, "Name", "IsLoading");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MeasureWizard>(4);
            content.AddComponentParameter(5, "Title", "Maßnahme anlegen");
            content.AddComponentParameter(6, "MeasureDTO", measureDTO);
            content.AddComponentParameter(7, "AllPersons", allPersons);
            content.AddComponentParameter(8, "OnValidSubmit", EventCallback.Factory.Create(this, OnValidSubmit));
            content.AddComponentParameter(9, "OnCancel", EventCallback.Factory.Create(this, OnCancel));
            content.AddComponentParameter(10, "OnBack", EventCallback.Factory.Create(this, OnBack));
            // Stores the rendered wizard in FormComponent; OnValidSubmit depends on this reference
            // to reach Form.EditContext.
            content.AddComponentReferenceCapture(11, component => FormComponent = (MeasureWizard)component);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Replaces the initial empty DTO. DateTime.Now.Date drops the time, so a page opened
            // at 14:30 gets a target date of 00:00 on the same local day.
            measureDTO = new()
            {
                TargetDate = DateTime.Now.Date            
            };

            // The branch is taken only when the key exists and holds a List<DefectDTO>. A missing
            // key or a value of any other type leads to the else branch, which gives an empty
            // defect list.
            if (local.TryGetValue("DefectsToMeasure", out var obj) && obj is List<DefectDTO> dfcts)
            {
                // Flattens the file entries of all defects, keeping each DefectId. For example,
                // two defects with 2 and 1 entries yield 3 MeasuresFileEntries, each still linked
                // to its source defect.
                measureDTO.MeasuresFileEntries = dfcts
                    .SelectMany(x => x.DefectsFileEntries)
                    .Select(x => new MeasuresFileEntries()
                    {
                        FileEntryId = x.FileEntryId,
                        FileEntry = x.FileEntry,
                        DefectId = x.DefectId
                    })
                    .ToList();

                measureDTO.DefectDTOs = dfcts;
            }
                
            else
                measureDTO.DefectDTOs = new List<DefectDTO>();


            // If this call throws, the catch still clears IsLoading, so the wizard renders with an
            // empty person list and the DTO built so far.
            allPersons = await persRepo.GetAll();

         
            IsLoading = false;
        }
        catch (Exception)
        {
            await MessageBox.Show("Notwendige Daten konnten nicht geladen werden.", "Hinweis");
            IsLoading = false;
        }

    }
    async Task OnValidSubmit()
    {
        try 
        {          
            // If Create throws, the unmodified mark and the navigation are skipped, and the
            // entered data stays in the form.
            await repo.Create(measureDTO);
            // Marked unmodified before leaving, so the unsaved-changes check lets the navigation
            // through.
            FormComponent!.Form.EditContext!.MarkAsUnmodified();
            nav.NavigateTo("/measures");
        }
        catch (HttpRequestException ex) when (ex.StatusCode == HttpStatusCode.Forbidden)
        {
            await MessageBox.Show("Keine Berechtigung.", "Hinweis");    
        }
        catch (HttpRequestException ex)
        {
            // The server's text is shown when it sent one.
            await MessageBox.Show(
                string.IsNullOrWhiteSpace(ex.Message) ? "Maßnahme konnte nicht erstellt werden." : ex.Message,
                "Hinweis");
        }
        catch (Exception)
        {
            await MessageBox.Show("Maßnahme konnte nicht erstellt werden.", "Hinweis");
        }

    }
}
