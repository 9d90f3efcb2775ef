/*
 * Code-behind for a multi-step location form whose steps are checked with FluentValidation rule
 * sets before the user may move forward or submit. On each parameter update it presets the
 * department of a new location, builds the category checkbox lists once from AllCategories split
 * by type, and rebuilds the attachment list from the DTO. Submitting validates every rule set,
 * writes the chosen categories back into LocationDTO and raises OnValidSubmit with a flag chosen
 * by the button. Attachments are uploaded through the file repository and kept in both the DTO and
 * a local display list. They are viewed through the message box or downloaded through the
 * JavaScript helper.
 */
using BlazorPro.Spinkit;
using Blazored.FluentValidation;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Client.Shared;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.FileEntries;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;
using System.Security.Claims;

namespace JALREVIO.Client.Pages.Location;

[Authorize]
public partial class LocationWizard : ComponentBase, IFormComponent
{
	private RadzenSteps steps;
	private FluentValidationValidator validator;
	/// <summary>
	/// The signed-in user's department, read once at initialization; when the claims yield no
	/// value, new locations keep their own department.
	/// </summary>
	private int? currentUserDeptId;

	/// <summary>
	/// These lists are filled only once from AllCategories, so the Selected flags the user toggles
	/// persist across later parameter updates.
	/// </summary>
	private List<Selectable<Category>> selectableFacilities = [];
	private List<Selectable<Category>> selectableFireProtections = [];
	private List<Selectable<Category>> selectableFunctions = [];
	private List<Disableable<FileEntry>> attachments = [];

	[CascadingParameter(Name="IsLoading")] protected bool IsLoading { get; set; } = true;
	[CascadingParameter(Name="MessageBox")] protected IMessageBox MessageBox { get; set; }

	[Parameter] public List<Department> AllDepartments { get; set; } = [];
	[Parameter] public List<Person> AllPersons { get; set; } = [];
	[Parameter] public List<Category> AllCategories { get; set; } = [];

	[Parameter] public string Title { get; set; }
	[Parameter] public LocationDTO LocationDTO { get; set; }
	[Parameter] public EventCallback<bool> OnValidSubmit { get; set; }
	[Parameter] public EventCallback OnCancel { get; set; }
	[Parameter] public EventCallback OnBack { get; set; }
	[Parameter] public EventCallback OnShowPayingOffice { get; set; }
	[Parameter] public bool Disabled { get; set; } = false;

	public EditForm Form { get; set; }

	[Inject] private JalrevioJs js { get; set; }
	[Inject] private IFileRepo fileRepo { get; set; }
	[Inject] private AuthenticationStateProvider auth { get; set; }

	protected override async Task OnInitializedAsync()
	{
		var authentication = await auth.GetAuthenticationStateAsync();
		currentUserDeptId = authentication.User.DepartmentId();
	}

	protected override void OnParametersSet()
	{
		if (LocationDTO is not null)
		{
			// Each parameter update returns the wizard to its first step.
			LocationDTO.DisplayStep = 0;
			// An Id of 0 marks a location not yet saved, which defaults to the current user's
			// department.
			if (0 == LocationDTO.Id && currentUserDeptId.HasValue) { LocationDTO.DepartmentId = currentUserDeptId; }
			// All three lists being empty means they have not been built yet; rebuilding would
			// wipe the user's ticks and append duplicate entries.
			if (AllCategories.Count > 0 && selectableFacilities.Count == 0 && selectableFireProtections.Count == 0 && selectableFunctions.Count == 0)
			{
				var selected = LocationDTO.LocationsCategories.Select(x => x.CategoryId).ToList();
				foreach (var category in AllCategories.OrderBy(x => x.Sort))
				{
					Selectable<Category> selectable = new()
					{
						Selected = selected.Contains(category.Id),
						Description = category.Description,
						Item = category,
					};

					switch (category.Type)
					{
						case CategoryTypes.Facility:
							selectableFacilities.Add(selectable);
							break;
						case CategoryTypes.FireProtection:
							selectableFireProtections.Add(selectable);
							break;
						case CategoryTypes.Function:
							selectableFunctions.Add(selectable);
							break;
						// Categories of any other type appear in none of the lists.
						default:
							continue;
					}
				}
			}
			// This list is rebuilt on every update, and each entry takes its Disabled flag from
			// the component's parameter.
			attachments = LocationDTO.LocationsFileEntries.Select(x => new Disableable<FileEntry>() { Disabled = Disabled, Description = x.FileEntry.Description, Item = x.FileEntry }).ToList();
		}
		base.OnParametersSet();
	}

	private async Task onSubmit(bool switchToPayingOffice)
	{
		if (validator.Validate(options => { options.IncludeRuleSets("All"); }))
		{
			List<Selectable<Category>> selectables = [];
			selectables.AddRange(selectableFacilities.Where(x => x.Selected));
			selectables.AddRange(selectableFireProtections.Where(x => x.Selected));
			selectables.AddRange(selectableFunctions.Where(x => x.Selected));

			// These are the ids that can act as a valid parent: the ticked categories plus every
			// category without an AreaId. For example, if child 7 has parent 3, it survives only
			// when 3 is ticked or has no AreaId.
			var selectedOrHeadingCategoryIds = selectables.Select(x => x.Item.Id)
				.Union(AllCategories.Where(x => !x.AreaId.HasValue).Select(x => x.Id))
				.ToList();

			// Keeps top-level categories and drops ticked children whose parent is not in that
			// set.
			selectables = [.. selectables.Where(x => !x.Item.ParentCategoryId.HasValue || selectedOrHeadingCategoryIds.Contains(x.Item.ParentCategoryId.GetValueOrDefault()))];

			// Replaces the previous category links entirely rather than merging with them.
			LocationDTO.LocationsCategories = selectables.Select(x => new LocationsCategories() { LocationId = LocationDTO.Id, CategoryId = x.Item.Id }).ToList();

			await OnValidSubmit.InvokeAsync(switchToPayingOffice);
			return;
		}

		// Full validation failed, so tab 0 and then tab 1 are checked with DisplayStep set to that
		// tab. The stepper moves to the first tab that fails, and the previous step is restored if
		// both pass.
		var step = LocationDTO.DisplayStep;
		LocationDTO.DisplayStep = 0;
		if (!validator.Validate(options => { options.IncludeRuleSets("Tab0"); }))
		{
			steps.SelectedIndex = 0;
			return;
		}
		LocationDTO.DisplayStep = 1;
		if (!validator.Validate(options => { options.IncludeRuleSets("Tab1"); }))
		{
			steps.SelectedIndex = 1;
			return;
		}
		LocationDTO.DisplayStep = step;
	}

	private async Task onSubmitAndBack()
	{
		await onSubmit(false);
	}

	private async Task onSubmitAndSwitch()
	{
		await onSubmit(true);
	}

	private void onStepChange(int step)
	{
		// A disabled, read-only wizard can jump to any step without validation.
		if (Disabled)
		{
			LocationDTO.DisplayStep = step;
			return;
		}
		// Moving forward checks every earlier tab in order. For example, step 2 needs tab 0 and
		// tab 1 to pass, and a failure leaves the stepper on the failing tab.
		if (step > 0)
		{
			LocationDTO.DisplayStep = 0;
			if (!validator.Validate(options => { options.IncludeRuleSets("Tab0"); }))
			{
				steps.SelectedIndex = 0;
				return;
			}
		}
		if (step > 1)
		{
			LocationDTO.DisplayStep = 1;
			if (!validator.Validate(options => { options.IncludeRuleSets("Tab1"); }))
			{
				steps.SelectedIndex = 1;
				return;
			}
		}
		LocationDTO.DisplayStep = step;
	}

	private async Task onStepDataChange()
	{
		StateHasChanged();
		await Task.CompletedTask;
	}

	private bool isModelValid(object model)
	{
		return true;
	}

	/// <summary>
	/// Set during an upload, so a second file chosen meanwhile is refused with a message instead of
	/// being uploaded at the same time.
	/// </summary>
	bool busy = false;

	private async Task onViewAttachment(JALREVIO.Shared.FileEntries.FileEntry fileEntry)
	{
		try
		{
			await MessageBox.ShowImage(fileEntry);
		}
		catch (Exception)
		{
			await MessageBox.Show("Der Anhang konnte nicht angezeigt werden.", "Fehler");
		}
	}

	private async Task onDownloadAttachment(JALREVIO.Shared.FileEntries.FileEntry fileEntry)
	{
		try
		{
			var url = fileRepo.GetDownloadUrl(fileEntry);

			// The suggested download name is the last path segment of the storage location, not
			// the display name.
			var downloadName = Path.GetFileName(fileEntry.StorageLocation);
			await js.TriggerFileDownloadAsync(downloadName, url);
		}
		catch (Exception)
		{
			await MessageBox.Show("Der Anhang konnte nicht heruntergeladen werden.", "Fehler");
		}
	}

	private async Task onInsertAttachment(InputFileChangeEventArgs e)
	{
		if (busy)
		{
			await MessageBox.Show("Das hochladen von anderen Anhängen ist noch nicht beendet. Bitte versuchen Sie es zu einem späteren Zeitpunkt noch einmal.");
			return;
		}
		try
		{
			busy = true;
			var resultFile = await fileRepo.SendFile(e.File);

			// Only a successful upload adds an entry; otherwise the form stays unchanged.
			if (resultFile.Uploaded)
			{
				var file = new FileEntry
				{
					DisplayFilename = resultFile.DisplayFilename,
					StorageLocation = resultFile.StorageLocation,
					FileType = resultFile.FileType,
					LastEdit = DateTime.Now
				};
				if (LocationDTO is not null) { LocationDTO.LocationsFileEntries.Add(new LocationsFileEntries() { LocationId = LocationDTO.Id, FileEntry = file }); }
				attachments.Add(new Disableable<FileEntry>() { Disabled = false, Item = file });
				// Tells the edit context that the file list changed, so validation messages tied
				// to that field can refresh.
				Form?.EditContext?.NotifyFieldChanged(Form.EditContext.Field(nameof(JALREVIO.Shared.DTOs.LocationDTO.LocationsFileEntries)));
				Form?.EditContext?.NotifyValidationStateChanged();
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
		// Both lists are searched by reference to the same FileEntry object.
		var index = LocationDTO.LocationsFileEntries.FindIndex(x => x.FileEntry == fileEntry);
		if (index >= 0) { LocationDTO.LocationsFileEntries.RemoveAt(index); }
		index = attachments.FindIndex(x => x.Item == fileEntry);
		attachments.RemoveAt(index);
		Form?.EditContext?.NotifyFieldChanged(Form.EditContext.Field(nameof(JALREVIO.Shared.DTOs.LocationDTO.LocationsFileEntries)));
		Form?.EditContext?.NotifyValidationStateChanged();
	}

	public async Task onCancel()
	{
		await OnCancel.InvokeAsync();
	}

	public async Task onBack()
	{
		await OnBack.InvokeAsync();
	}
}
