/*
 * Drives a multi-step company edit form. On first load it reads the signed-in user's department
 * and whether they hold the MasterdataWrite role. Each time parameters arrive it builds category
 * checkboxes and an attachment list from the passed CompanyDTO. On submit it validates against the
 * "All" rule set, keeps only selected categories whose parent is also selected (or that have no
 * parent), writes them back to the DTO and raises OnValidSubmit. The attachment handlers keep
 * CompanyDTO.CompaniesFileEntries and the local attachments list in step, and tell the edit
 * context so validation runs again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Blazored.FluentValidation;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.FileEntries;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Radzen;
using Radzen.Blazor;

namespace JALREVIO.Client.Pages.Companies;

[Authorize]
public partial class CompanyWizard : ComponentBase, IFormComponent
{
    [CascadingParameter(Name = "IsLoading")] protected bool IsLoading { get; set; } = true;
    [CascadingParameter(Name = "MessageBox")] protected IMessageBox MessageBox { get; set; }

    [Parameter] public string Title { get; set; }
    [Parameter] public CompanyDTO CompanyDTO { get; set; }
    [Parameter] public List<Department> AllDepartments { get; set; } = new();
    [Parameter] public List<Person> AllPersons { get; set; } = new();
    [Parameter] public List<Category> AllCategories { get; set; } = new();
    [Parameter] public EventCallback<bool> OnValidSubmit { get; set; }
    [Parameter] public EventCallback OnCancel { get; set; }
    [Parameter] public EventCallback OnBack { get; set; }
    [Parameter] public EventCallback<string> OnReport { get; set; }

    [Inject] private JalrevioJs js { get; set; }
    [Inject] private IFileRepo fileRepo { get; set; }
    [Inject] private AuthenticationStateProvider auth { get; set; }

    private CompanyDTOValidator modelValidator = new();
    private RadzenSteps steps;
    private FluentValidationValidator validator;
    public EditForm Form { get; set; }
    /// <summary>
    /// Starts true, so the form stays read-only until OnInitializedAsync confirms the
    /// MasterdataWrite role.
    /// </summary>
    private bool isReadOnly = true;
    private int? currentUserDeptId;
    private List<Selectable<Category>> selectableCategories = new();
    private List<Disableable<FileEntry>> attachments = new();
    private bool busy;

    protected override async Task OnInitializedAsync()
    {
        var state = await auth.GetAuthenticationStateAsync();
        currentUserDeptId = state.User.DepartmentId();
        isReadOnly = !state.User.IsInRole("MasterdataWrite");
    }
    protected override void OnParametersSet()
    {
        if (CompanyDTO != null)
        {
            // The step is reset to 0 every time parameters are set, before any category or
            // attachment work.
            CompanyDTO.DisplayStep = 0;
            // The checkbox list is built only once, while it is still empty. Later parameter
            // updates keep the user's ticks instead of rebuilding them from CompaniesCategories.
            if (AllCategories.Count > 0 && selectableCategories.Count == 0)
            {
                var selectedCategoryIds = CompanyDTO.CompaniesCategories.Select(x => x.CategoryId).ToList();
                foreach (var c in AllCategories)
                {
                    var sc = new Selectable<Category>
                    {
                        Selected = selectedCategoryIds.Contains(c.Id),
                        Description = c.Description,
                        Item = c,
                    };
                    selectableCategories.Add(sc);
                }
            }
        }
        // Unlike the categories, attachments are rebuilt on every parameter set. Each one starts
        // enabled and takes its description from its FileEntry.
        attachments = CompanyDTO.CompaniesFileEntries.Select(x => new Disableable<FileEntry>
        { Disabled = false, Description = x.FileEntry.Description, Item = x.FileEntry }).ToList();
        base.OnParametersSet();
    }

    private async Task onSubmit()
    {
        if (validator.Validate(options => { options.IncludeRuleSets("All"); }))
        {
            // take only selected and available categories
            var selectedCategories = new List<Selectable<Category>>();
            selectedCategories.AddRange(selectableCategories.Where(x => x.Selected));
            var selectedCategoryIds = selectedCategories.Select(x => x.Item.Id).ToList();
            // Filters one level deep. Example: selected ids {1, 5}, category 1 has no parent and
            // category 5 has parent 2. Category 1 is kept, but category 5 is dropped because 2 is
            // not selected. The -1 default is never reached, since the HasValue check runs first.
            selectedCategories = selectedCategories.Where(x => !x.Item.ParentCategoryId.HasValue || selectedCategoryIds.Contains(x.Item.ParentCategoryId.GetValueOrDefault(-1))).ToList();
            CompanyDTO.CompaniesCategories = selectedCategories.Select(x => new CompaniesCategories
                { CompanyId = CompanyDTO.Id, CategoryId = x.Item.Id }).ToList();
            await OnValidSubmit.InvokeAsync();
        }
        else
        {
            // backup selected step
            var currentStep = CompanyDTO.DisplayStep;
            // validate first tab and navigate to it if not valid
            CompanyDTO.DisplayStep = 0;
            if (!validator.Validate(options => { options.IncludeRuleSets("Tab0"); }))
            {
                steps.SelectedIndex = 0;
                return;
            }
            // restore selected step
            CompanyDTO.DisplayStep = currentStep;
        }
    }
    private void onStepChange(int step)
    {
        if (step > 0) CompanyDTO.DisplayStep = 0;
        CompanyDTO.DisplayStep = step;
    }
    private async void onStepDataChange()
    {
        // Re-renders when data in a step changes. The method is async void, so callers cannot
        // await it.
        StateHasChanged();
        await Task.CompletedTask;
    }
    private bool isModelValid(object model)
    {
        if (model is CompanyDTO cdto)
        {
            // Runs the validator directly with the "All" rule set, independent of the form's
            // FluentValidationValidator. Any model that is not a CompanyDTO counts as invalid.
            var result = modelValidator.Validate(FluentValidation.ValidationContext<CompanyDTO>.CreateWithOptions(cdto, (opts => opts.IncludeRuleSets("All"))));
            return result.IsValid;
        }
        return false;
    }
    public async Task onCancel()
    {
        await OnCancel.InvokeAsync();
    }
    public async Task onBack()
    {
        await OnBack.InvokeAsync();
    }
    private async Task onReport(string reportName)
    {
        await OnReport.InvokeAsync(reportName);
    }
    private async Task onViewAttachment(FileEntry fileEntry)
    {
        try
        {
            await MessageBox.ShowImage(fileEntry);
        }
        catch (Exception)
        {
            // Any exception from showing the image ends here as a generic German error dialog, and
            // the exception itself is discarded.
            await MessageBox.Show("Der Anhang konnte nicht angezeigt werden.", "Fehler");
        }
    }
    private async Task onDownloadAttachment(FileEntry fileEntry)
    {
        try
        {
            var downloadUrl = fileRepo.GetDownloadUrl(fileEntry);
            // The download name is the last path segment of StorageLocation, not DisplayFilename.
            var filename = Path.GetFileName(fileEntry.StorageLocation);
            await js.TriggerFileDownloadAsync(filename, downloadUrl);
        }
        catch (Exception)
        {
            await MessageBox.Show("Der Anhang konnte nicht heruntergeladen werden.", "Fehler");
        }
    }
    private async Task onInsertAttachment(InputFileChangeEventArgs e)
    {
        try
        {
            // busy stays true for the duration of the upload. The finally block clears it even
            // when an exception is rethrown.
            busy = true;
            var uploadResult = await fileRepo.SendFile(e.File);
            // A failed upload adds nothing and shows no message.
            if (uploadResult.Uploaded)
            {
                var fileEntry = new FileEntry
                {
                    DisplayFilename = uploadResult.DisplayFilename,
                    StorageLocation = uploadResult.StorageLocation,
                    FileType = uploadResult.FileType,
                    LastEdit = DateTime.Now
                };
                if (CompanyDTO != null)
                {
                    CompanyDTO.CompaniesFileEntries.Add(new CompaniesFileEntries
                    {
                        CompanyId = CompanyDTO.Id,
                        FileEntry = fileEntry
                    });
                }
                // Unlike the entries built in OnParametersSet, this entry gets no Description.
                attachments.Add(new Disableable<FileEntry> { Disabled = false, Item = fileEntry });
                if (Form?.EditContext != null)
                {
                    // Marks CompaniesFileEntries as changed so that rules depending on the
                    // attachment list are evaluated again.
                    Form.EditContext.NotifyFieldChanged(Form.EditContext.Field(nameof(CompanyDTO.CompaniesFileEntries)));
                    Form.EditContext?.NotifyValidationStateChanged();
                }
            }
        }
        catch (Exception)
        {
            throw;
        }
        finally
        {
            busy = false;
        }
    }
    private void onDeleteAttachment(FileEntry fileEntry)
    {
        // Finds the entry by comparing FileEntry with ==. The DTO entry is removed only if found.
        var index = CompanyDTO.CompaniesFileEntries.FindIndex(x => x.FileEntry == fileEntry);
        if (index >= 0) CompanyDTO.CompaniesFileEntries.RemoveAt(index);
        index = attachments.FindIndex(x => x.Item == fileEntry);
        attachments.RemoveAt(index);
        if (Form?.EditContext != null)
        {
            Form.EditContext.NotifyFieldChanged(Form.EditContext.Field(nameof(CompanyDTO.CompaniesFileEntries)));
            Form.EditContext?.NotifyValidationStateChanged();
        }
    }
}
