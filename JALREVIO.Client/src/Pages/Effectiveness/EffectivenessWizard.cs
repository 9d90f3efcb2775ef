/*
 * Renders a four-step wizard that edits the effectiveness check held in the EffectivenessDTO
 * parameter. The whole form is built in code: an EditForm, a FluentValidation validator component
 * and Radzen steps. OnParametersSet prepares the DTO each time parameters arrive. It resets the
 * displayed step, builds the attachment view list, copies an existing follow-up measure's values
 * into the DTO and derives summary fields from the selected measures. Switching steps and
 * submitting run the rule sets Tab1, Tab2 and Tab3 in order and stop at the first tab that fails,
 * setting both DTO.DisplayStep and the captured RadzenSteps index to that tab. Field edits write
 * straight into the DTO through ValueChanged callbacks, and attachment uploads and deletions keep
 * the DTO's file entries and the local view list in step before notifying the EditContext.
 */
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Text.Json;
using Blazored.FluentValidation;
using BlazorPro.Spinkit;
using FluentValidation;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Client.Shared;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.FileEntries;
using JALREVIO.Shared.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Radzen;
using Radzen.Blazor;

namespace JALREVIO.Client.Pages.Effectiveness
{
    /// <summary>
    /// Only authenticated users reach the page; OnInitializedAsync reads the current user's name
    /// and e-mail, which the follow-up step shows for the editor.
    /// </summary>
    [Authorize]
    public class EffectivenessWizard : ComponentBase, IFormComponent
    {
        /// <summary>
        /// Cascaded by name from a parent and passed unchanged to SpinLoader in renderForm; it
        /// starts as true until a parent supplies another value.
        /// </summary>
        [CascadingParameter(Name = nameof(IsLoading))] protected bool IsLoading { get; set; } = true;
        [Inject] JalrevioJs js { get; set; } = default!;
        [Inject] IFileRepo fileRepo { get; set; } = default!;
        [Inject] LocalRepo local { get; set; } = default!;
        [Inject] AuthenticationStateProvider auth { get; set; } = default!;
        [CascadingParameter(Name = "MessageBox")] protected IMessageBox MessageBox { get; set; } = default!;
        [Parameter] public string Title { get; set; } = string.Empty;
        /// <summary>
        /// The model that every field, step and attachment operation reads and writes in place.
        /// Most methods dereference it with !, so it is expected to be set whenever the component
        /// renders.
        /// </summary>
        [Parameter] public EffectivenessDTO? EffectivenessDTO { get; set; }
        /// <summary>
        /// Source for every person dropdown and for personEmail and personEmailError, which search
        /// it by Id.
        /// </summary>
        [Parameter] public List<Person> AllPersons { get; set; } = [];
        [Parameter] public EventCallback OnValidSubmit { get; set; }
        [Parameter] public EventCallback OnCancel { get; set; }
        [Parameter] public EventCallback OnBack { get; set; }
        /// <summary>
        /// When true the wizard is view only: inputs are disabled, the submit/cancel button is
        /// hidden, attachments are flagged disabled, and onStepChange skips validation so any step
        /// can be opened.
        /// </summary>
        [Parameter] public bool Disabled { get; set; }

        /// <summary>
        /// A separate validator instance, used only by isModelValid to check the whole model
        /// against the All rule set without going through the form's FluentValidationValidator
        /// component.
        /// </summary>
        EffectivenessDTOValidator modelValidator = new();
        /// <summary>
        /// The suggested follow-up text, rebuilt by onSelectableListChange from the selected
        /// measures. It serves as the text area's placeholder and is the text that
        /// onDefaultMeasureClick copies in.
        /// </summary>
        string defaultMeasurement = "";
        /// <summary>
        /// Filled once from the authentication state. editorDescription is shown as the editor's
        /// name, and an empty editorEmail disables the editor's e-mail switch.
        /// </summary>
        string editorDescription = default!;
        string editorEmail = default!;
        /// <summary>
        /// True when the form is disabled or a follow-up measure already exists. It makes every
        /// follow-up input read-only, so an existing follow-up can be viewed here but not changed.
        /// </summary>
        private bool resultingReadOnly => Disabled || EffectivenessDTO.ResultingMeasure != null;
        /// <summary>
        /// View list parallel to EffectivenessDTO.EffectivenessFileEntries, with a Disabled flag
        /// for each entry. It is rebuilt in OnParametersSet and changed together with the DTO list
        /// on insert and delete.
        /// </summary>
        private List<Disableable<FileEntry>> attachments = [];
        /// <summary>
        /// True while an upload runs; it is passed as IsBusy to the upload button.
        /// </summary>
        private bool busy;
        /// <summary>
        /// Set by reference capture during rendering and used by onSubmit and onStepChange, so
        /// these handlers work only after the first render.
        /// </summary>
        private RadzenSteps steps = default!;
        private FluentValidationValidator validator = default!;

        protected override async Task OnInitializedAsync()
        {
            // The user is read once. editorEmail comes from the Email() extension and may be
            // empty, which renderResultingMeasureStep checks before enabling the editor switch.
            AuthenticationState authState = await auth.GetAuthenticationStateAsync();
            editorDescription = authState.User.Identity.Name;
            editorEmail = authState.User.Email()!;
        }
        /// <summary>
        /// Runs on every parameter update. Each time the parent passes parameters, DisplayStep
        /// returns to 0 and attachments is rebuilt from the DTO's file entries.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (EffectivenessDTO != null)
            {
                EffectivenessDTO.DisplayStep = 0;
                // An attachment is flagged disabled when the whole form is disabled, or when its
                // entry is also linked to a measure or a defect (MeasureId or DefectId set). Only
                // the remaining entries are flagged as editable for AttachmentsList.
                attachments = EffectivenessDTO.EffectivenessFileEntries.Select(x => new Disableable<FileEntry> { Disabled = Disabled || x.MeasureId != null || x.DefectId != null, Description = x.FileEntry.Description, Item = x.FileEntry }).ToList();
                Measure? measure = EffectivenessDTO.ResultingMeasure;
                // When a follow-up measure already exists, its people, dates and text are copied
                // into the DTO's ResultingMeasure fields so the follow-up step shows the stored
                // values. resultingReadOnly then keeps them from being edited. The send-email
                // flags are not copied.
                if (measure != null)
                {
                    EffectivenessDTO.ResultingMeasureResponsibleId = measure.ResponsibleId;
                    EffectivenessDTO.ResultingMeasureExecutorId = measure.ExecutorId;
                    EffectivenessDTO.ResultingMeasureCopyToId = measure.CopyToId;
                    EffectivenessDTO.ResultingMeasureStartDate = measure.StartDate;
                    EffectivenessDTO.ResultingMeasureTargetDate = measure.TargetDate;
                    EffectivenessDTO.ResultingMeasurement = measure.Measurement;
                }
                // Derives the summary fields and defaultMeasurement from the measures that are
                // already selected, so they are correct before the first render.
                onSelectableListChange();
            }
            base.OnParametersSet();

        }
        /// <summary>
        /// First checks the whole model with the All rule set; on success the parent's
        /// OnValidSubmit takes over. On failure the method searches for the first tab whose own
        /// rule set fails and opens it, so the user lands where the message is shown.
        /// </summary>
        private async Task onSubmit()
        {
            bool valid = validator.Validate(options =>
            {
                options.IncludeRuleSets("All");
            });
            if (valid)
            {
                await OnValidSubmit.InvokeAsync();
            }
            else
            {
                // Example: the user is on step 3 and only Tab2 fails. Tab1 passes, DisplayStep
                // becomes 2, Tab2 fails, and the wizard switches to step 2. If all three tab rule
                // sets pass although All failed, DisplayStep returns to its old value and the
                // selected step stays where it was.
                int? oldStep = EffectivenessDTO!.DisplayStep;
                // DisplayStep is set to the tab number before each tab's rules run. The DTO
                // therefore names the tab being checked while its rules run, and it stays on the
                // failing tab afterwards.
                EffectivenessDTO!.DisplayStep = 1;
                if (!validator.Validate(options => options.IncludeRuleSets("Tab1")))
                {
                    steps.SelectedIndex = 1;
                }
                else
                {
                    EffectivenessDTO.DisplayStep = 2;
                    if (!validator.Validate(options => options.IncludeRuleSets("Tab2")))
                    {
                        steps.SelectedIndex = 2;
                    }
                    else
                    {
                        EffectivenessDTO.DisplayStep = 3;
                        if (!validator.Validate(options => options.IncludeRuleSets("Tab3")))
                        {
                            steps.SelectedIndex = 3;
                        }
                        else
                        {
                            EffectivenessDTO.DisplayStep = oldStep;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// RadzenSteps calls this with the index of the target step: 0 Maßnahmen, 1 Allgemeines, 2
        /// Anhänge, 3 Folgemaßnahme. Moving to a step requires each tab from 1 up to the one before
        /// the target to pass its rule set. Otherwise the first failing tab is selected and the
        /// move stops there. Moving to step 0 or 1 runs no check.
        /// </summary>
        private void onStepChange(int step)
        {
            // In view-only mode no validation runs, so any step can be opened directly.
            if (Disabled)
            {
                EffectivenessDTO!.DisplayStep = step;
                return;
            }
            // Example: jumping from step 0 to step 3 sets DisplayStep to 1 and runs Tab1. If that
            // passes, DisplayStep becomes 2 and Tab2 runs; if that also passes, the else branch
            // below sets DisplayStep to 3. If Tab2 fails, the steps control is forced back to
            // index 2.
            if (step > 1)
            {
                EffectivenessDTO!.DisplayStep = 1;
                if (!validator.Validate(options => options.IncludeRuleSets("Tab1")))
                {
                    steps.SelectedIndex = 1;
                    return;
                }
            }
            if (step > 2)
            {
                EffectivenessDTO!.DisplayStep = 2;
                if (!validator.Validate(options => options.IncludeRuleSets("Tab2")))
                {
                    steps.SelectedIndex = 2;
                    return;
                }
            }
            // Only a target index above 3 reaches the Tab3 check. For targets 0 to 3, the else
            // branch records the target as DisplayStep once the earlier checks have passed.
            if (step > 3)
            {
                EffectivenessDTO!.DisplayStep = 3;
                if (!validator.Validate(options => options.IncludeRuleSets("Tab3")))
                {
                    steps.SelectedIndex = 3;
                }
            }
            else
            {
                EffectivenessDTO!.DisplayStep = step;
            }
        }
        /// <summary>
        /// Finds the person by id in AllPersons. An id with no matching person gives null, which
        /// callers treat like a missing address.
        /// </summary>
        private string? personEmail(int? persId) => AllPersons.Find(p => p.Id == persId)?.Email;
        private string? personEmailError(int? persId) => AllPersons.Find(p => p.Id == persId)?.LastEmailError;
        /// <summary>
        /// persType is the same string passed as ValueFieldName in renderResultingPerson and picks
        /// which follow-up person field is set; any other string changes nothing. When the new
        /// person has no e-mail address, the matching send flag is turned off, because its switch
        /// becomes disabled. A person with an address keeps the current flag; it is not switched
        /// on.
        /// </summary>
        private void onResultingPersonChange(int? newPersId, string persType)
        {
            bool emailExists = !string.IsNullOrEmpty(personEmail(newPersId));
            switch (persType)
            {
                case "ResultingMeasureResponsibleId":
                    EffectivenessDTO!.ResultingMeasureResponsibleId = newPersId;
                    if (!emailExists) EffectivenessDTO.ResultingMeasureSendEmailResponsible = false;
                    break;
                case "ResultingMeasureExecutorId":
                    EffectivenessDTO!.ResultingMeasureExecutorId = newPersId;
                    if (!emailExists) EffectivenessDTO.ResultingMeasureSendEmailExecutor = false;
                    break;
                case "ResultingMeasureCopyToId":
                    EffectivenessDTO!.ResultingMeasureCopyToId = newPersId;
                    if (!emailExists) EffectivenessDTO.ResultingMeasureSendEmailCopyTo = false;
                    break;
            }
        }
        /// <summary>
        /// Recomputes the summary values from the measures whose Selected flag is set. It runs
        /// after each change in the selectable list and in OnParametersSet.
        /// </summary>
        private void onSelectableListChange()
        {
            IEnumerable<MeasureDTO> measureDTOs = EffectivenessDTO!.MeasureDTOs.Where(x => x.Selected);
            // Distinct measurement texts are joined with an empty line between them. For example,
            // the selected texts "A", "B", "A" give "A", a blank line, then "B". No selection
            // gives an empty string, which disables the default-text button.
            defaultMeasurement = string.Join(Environment.NewLine + Environment.NewLine, measureDTOs.Select(x => x.Measurement).Distinct());
            IEnumerable<int?> measureScopes = measureDTOs.Select(x => x.Scope).Distinct();
            // The scope is taken only when all selected measures share one. Scopes 2 and 2 give 2;
            // scopes 2 and 5, or no selection at all, give null.
            if (measureScopes.Count() == 1)
            {
                EffectivenessDTO!.MeasuresScope = measureScopes.First();
            }
            else
            {
                EffectivenessDTO!.MeasuresScope = null;
            }
            IEnumerable<string> measureSubdivisionDescriptions = measureDTOs.Select(x => x.SubdivisionDescription).Distinct();
            // Each text summary follows one rule. A single distinct value is shown as is, several
            // distinct values show "(mehrere)", and no selected measure leaves an empty string.
            // The testee description and address below repeat this rule.
            if (measureSubdivisionDescriptions.Count() == 1)
            {
                EffectivenessDTO!.MeasuresSubdivisionDescription = measureSubdivisionDescriptions.First();
            }
            else if (measureSubdivisionDescriptions.Count() > 1)
            {
                EffectivenessDTO!.MeasuresSubdivisionDescription = "(mehrere)";
            }
            else
            {
                EffectivenessDTO!.MeasuresSubdivisionDescription = "";
            }
            IEnumerable<string> measureTesteeDescriptions = measureDTOs.Select(x => x.TesteeDescription).Distinct();
            if (measureTesteeDescriptions.Count() == 1)
            {
                EffectivenessDTO!.MeasuresTesteeDescription = measureTesteeDescriptions.First();
            }
            else if (measureTesteeDescriptions.Count() > 1)
            {
                EffectivenessDTO!.MeasuresTesteeDescription = "(mehrere)";
            }
            else
            {
                EffectivenessDTO!.MeasuresTesteeDescription = "";
            }
            IEnumerable<string> measureTesteeAddresses = measureDTOs.Select(x => x.TesteeAddress).Distinct();
            if (measureTesteeAddresses.Count() == 1)
            {
                EffectivenessDTO!.MeasuresTesteeAddress = measureTesteeAddresses.First();
            }
            else if (measureTesteeAddresses.Count() > 1)
            {
                EffectivenessDTO!.MeasuresTesteeAddress = "(mehrere)";
            }
            else
            {
                EffectivenessDTO!.MeasuresTesteeAddress = "";
            }
        }
        /// <summary>
        /// Copies the suggested text only into an empty field, so typed text is never overwritten.
        /// renderResultingMeasureStep disables the button under the same conditions.
        /// </summary>
        private void onDefaultMeasureClick()
        {
            if (string.IsNullOrEmpty(EffectivenessDTO!.ResultingMeasurement) && !string.IsNullOrEmpty(defaultMeasurement))
            {
                EffectivenessDTO!.ResultingMeasurement = defaultMeasurement;
                // Notifying the EditContext makes the form re-run validation for
                // ResultingMeasurement and refresh its ValidationMessage; a plain property write
                // does not notify it. Form is set by the reference capture in BuildRenderTree.
                Form!.EditContext!.NotifyFieldChanged(Form.EditContext!.Field("ResultingMeasurement"));
            }
        }
        /// <summary>
        /// Given to SubmitCancelButton as IsModelValid. It runs the All rule set on modelValidator
        /// and returns IsValid; any model that is not an EffectivenessDTO counts as invalid.
        /// </summary>
        private bool isModelValid(object model)
        {
            if (model is EffectivenessDTO dto)
            {
                return modelValidator.Validate(ValidationContext<EffectivenessDTO>.CreateWithOptions(dto, (opts) => opts.IncludeRuleSets("All"))).IsValid;
            }
            return false;
        }
        public async Task onCancel() => await OnCancel.InvokeAsync();
        public async Task onBack() => await OnBack.InvokeAsync();
        public EditForm? Form { get; set; }
        /// <summary>
        /// Builds one dropdown item for each EffectivenessState value. Each item is an anonymous
        /// object whose val and text properties match the ValueProperty and TextProperty given to
        /// the state dropdown, and text comes from GetDescription(). Unboxing each value to int
        /// requires the enum's underlying type to be int.
        /// </summary>
        private List<object> GetStates()
        {
            List<object> items = [];
            foreach (int value in Enum.GetValues(typeof(EffectivenessState)))
            {
                items.Add(new { val = (EffectivenessState)value, text = ((EffectivenessState)value).GetDescription() });
            }
            return items;
        }

        /// <summary>
        /// Any failure while showing the attachment is caught and reported in a message box instead
        /// of reaching the renderer.
        /// </summary>
        private async Task onViewAttachment(FileEntry fileEntry)
        {
            try
            {
                await MessageBox.ShowImage(fileEntry);
            }
            catch (Exception)
            {
                await MessageBox.Show("Fehler", "Der Anhang konnte nicht angezeigt werden.");
            }
        }
        /// <summary>
        /// The URL comes from fileRepo, and the file name is the last segment of StorageLocation:
        /// "files/report.pdf" gives "report.pdf". Both are passed to TriggerFileDownloadAsync, and
        /// any exception ends in an error message box.
        /// </summary>
        private async Task onDownloadAttachment(FileEntry fileEntry)
        {
            try
            {
                string? url = fileRepo.GetDownloadUrl(fileEntry);
                string? fileName = Path.GetFileName(fileEntry.StorageLocation);

                await js.TriggerFileDownloadAsync(fileName, url);
            }
            catch (Exception)
            {
                await MessageBox.Show("Der Anhang konnte nicht heruntergeladen werden.", "Fehler");
            }
        }
        /// <summary>
        /// Uploads the picked file through fileRepo. A FileEntry is built only when the result
        /// reports Uploaded; it takes the returned name, location and type and is stamped with
        /// local time. Failures are rethrown, and the finally block clears busy in every case so
        /// the upload button is released.
        /// </summary>
        private async Task onInsertAttachment(InputFileChangeEventArgs e)
        {
            try
            {
                busy = true;
                UploadResult uploadResult = await fileRepo.SendFile(e.File);
                if (uploadResult.Uploaded)
                {
                    FileEntry fe = new()
                    {
                        DisplayFilename = uploadResult.DisplayFilename,
                        StorageLocation = uploadResult.StorageLocation,
                        FileType = uploadResult.FileType,
                        LastEdit = DateTime.Now
                    };
                    // The entry is added to the DTO, tied to this effectiveness id, and to the
                    // view list with Disabled false. Both lists then describe the same set of
                    // files.
                    EffectivenessDTO?.EffectivenessFileEntries.Add(new EffectivenessFileEntries { EffectivenessId = EffectivenessDTO.Id, FileEntry = fe });
                    attachments.Add(new Disableable<FileEntry> { Disabled = false, Item = fe });
                    // Form is null until the first render. When it is present, the file entries
                    // field is marked as changed and the validation state is refreshed, so rules
                    // on the file entries run again and their messages update.
                    if (Form?.EditContext != null)
                    {
                        Form.EditContext.NotifyFieldChanged(Form.EditContext.Field(nameof(EffectivenessDTO.EffectivenessFileEntries)));
                        Form.EditContext.NotifyValidationStateChanged();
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
        /// <summary>
        /// Removes the entry from the DTO list and from the view list, matching each with ==
        /// against the given FileEntry. The DTO removal is skipped when no match is found, but the
        /// view-list removal expects the entry to be present.
        /// </summary>
        private void onDeleteAttachment(FileEntry fileEntry)
        {
            int i = EffectivenessDTO!.EffectivenessFileEntries.FindIndex((x) => x.FileEntry == fileEntry);
            if (i >= 0)
            {
                EffectivenessDTO.EffectivenessFileEntries.RemoveAt(i);
            }
            i = attachments.FindIndex(x => x.Item == fileEntry);
            attachments.RemoveAt(i);
            if (Form?.EditContext != null)
            {
                Form.EditContext.NotifyFieldChanged(Form.EditContext.Field(nameof(EffectivenessDTO.EffectivenessFileEntries)));
                Form.EditContext.NotifyValidationStateChanged();
            }
        }

        /// <summary>
        /// Builds an EditForm bound to the DTO whose child content ignores the passed EditContext
        /// and renders renderForm. Sequence numbers are fixed for each call site so diffing stays
        /// stable between renders. Each render method starts its own numbering because it runs as a
        /// separate render fragment.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddComponentParameter(1, "Model", EffectivenessDTO);
            builder.AddComponentParameter(2, "class", "container d-sm-flex flex-column");
            builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => renderForm));
            // Captures the EditForm so other methods can reach its EditContext; Form stays null
            // until this render completes.
            builder.AddComponentReferenceCapture(4, value => Form = (EditForm)value);
            builder.CloseComponent();
        }
        /// <summary>
        /// Renders a header row with the back button, the title and the submit/cancel buttons, then
        /// the content area wrapped in SpinLoader, which receives IsLoading.
        /// </summary>
        private void renderForm(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row jalrevio-title");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-sm-flex");
            builder.OpenComponent<RadzenButton>(4);
            builder.AddComponentParameter(5, "Icon", "arrow_back");
            // The back button only raises the parent's OnBack callback; the parent decides what
            // happens next.
            builder.AddComponentParameter(6, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(onBack)));
            builder.CloseComponent();
            builder.OpenElement(7, "h3");
            builder.AddAttribute(8, "class", "mb-0 ms-2");
            builder.AddContent(9, Title);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenComponent<SubmitCancelButton>(10);
            builder.AddComponentParameter(11, "Style", "margin-left: 10px");
            // SubmitCancelButton receives isModelValid together with the submit and cancel
            // handlers, and it is not shown at all when the form is disabled.
            builder.AddComponentParameter(12, "IsModelValid", new Func<object, bool>(isModelValid));
            builder.AddComponentParameter(13, "OnSubmit", EventCallback.Factory.Create(this, new Func<Task>(onSubmit)));
            builder.AddComponentParameter(14, "OnCancel", EventCallback.Factory.Create(this, new Func<Task>(onCancel)));
            builder.AddComponentParameter(15, "Visible", !Disabled);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "row jalrevio-content");
            builder.OpenComponent<SpinLoader>(18);
            builder.AddComponentParameter(19, "Center", true);
            builder.AddComponentParameter(20, "IsLoading", IsLoading);
            builder.AddAttribute(21, "ContentTemplate", (RenderFragment)renderContent);
            builder.CloseComponent();
            builder.CloseElement();
        }
        /// <summary>
        /// The validator component runs the three tab rule sets for the form, and
        /// DisableAssemblyScanning turns off scanning assemblies for the validator class. Its
        /// reference is captured so that onSubmit and onStepChange can run single rule sets on
        /// demand.
        /// </summary>
        private void renderContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FluentValidationValidator>(0);
            builder.AddComponentParameter(1, "RuleSets", new string[] { "Tab1", "Tab2", "Tab3" });
            builder.AddComponentParameter(2, "DisableAssemblyScanning", true);
            builder.AddComponentReferenceCapture(3, value => validator = (FluentValidationValidator)value);
            builder.CloseComponent();

            // Cascades the DTO under the name EffectivenessDTO to everything inside the steps, for
            // child components that take it as a named cascading parameter.
            builder.OpenComponent<CascadingValue<EffectivenessDTO>>(4);
            builder.AddComponentParameter(5, "Value", EffectivenessDTO);
            builder.AddComponentParameter(6, "Name", "EffectivenessDTO");
            builder.AddAttribute(7, "ChildContent", (RenderFragment)renderSteps);
            builder.CloseComponent();
        }
        /// <summary>
        /// Adds four steps in a fixed order, indexed 0 to 3; onStepChange and onSubmit rely on this
        /// numbering when they set SelectedIndex. Change sends every step switch through
        /// onStepChange.
        /// </summary>
        private void renderSteps(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenSteps>(0);
            builder.AddComponentParameter(1, "NextText", "Weiter");
            builder.AddComponentParameter(2, "PreviousText", "Zurück");
            builder.AddComponentParameter(3, "Change", EventCallback.Factory.Create<int>(this, onStepChange));
            builder.AddAttribute(4, "Steps", (RenderFragment)(stepsBuilder =>
            {
                stepsBuilder.OpenComponent<RadzenStepsItem>(0);
                stepsBuilder.AddComponentParameter(1, "Text", "Maßnahmen");
                stepsBuilder.AddAttribute(2, "ChildContent", (RenderFragment)renderMeasuresStep);
                stepsBuilder.CloseComponent();

                stepsBuilder.OpenComponent<RadzenStepsItem>(3);
                stepsBuilder.AddComponentParameter(4, "Text", "Allgemeines");
                stepsBuilder.AddAttribute(5, "ChildContent", (RenderFragment)renderGeneralStep);
                stepsBuilder.CloseComponent();

                stepsBuilder.OpenComponent<RadzenStepsItem>(6);
                stepsBuilder.AddComponentParameter(7, "Text", "Anhänge");
                stepsBuilder.AddAttribute(8, "ChildContent", (RenderFragment)renderAttachmentsStep);
                stepsBuilder.CloseComponent();

                stepsBuilder.OpenComponent<RadzenStepsItem>(9);
                stepsBuilder.AddComponentParameter(10, "Text", "Folgemaßnahme");
                // The follow-up measure tab can be opened only while the result is Defined (not effective).
                stepsBuilder.AddComponentParameter(11, "Disabled", EffectivenessDTO!.State != EffectivenessState.Defined);
                stepsBuilder.AddAttribute(12, "ChildContent", (RenderFragment)renderResultingMeasureStep);
                stepsBuilder.CloseComponent();
            }));
            // Captured so that a failed validation can force the selected step back to the failing
            // tab.
            builder.AddComponentReferenceCapture(5, value => steps = (RadzenSteps)value);
            builder.CloseComponent();
        }
        /// <summary>
        /// The selectable list works on the DTO's MeasureDTOs directly. Its OnChange runs
        /// onSelectableListChange, which refreshes the derived summaries and the default text.
        /// </summary>
        private void renderMeasuresStep(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row this-selectable");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-sm-12");
            builder.OpenComponent<SelectableMeasuresList>(4);
            builder.AddComponentParameter(5, "SelectableItems", EffectivenessDTO!.MeasureDTOs);
            builder.AddComponentParameter(6, "OnChange", EventCallback.Factory.Create(this, onSelectableListChange));
            builder.AddComponentParameter(7, "Disabled", Disabled);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }
        /// <summary>
        /// Lays out three rows: the number and the check date; the checker, the result and the
        /// board-motion switch; then the remark with its validation message.
        /// </summary>
        private void renderGeneralStep(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-sm-6");
            builder.OpenElement(4, "label");
            builder.AddContent(5, "Wirksamkeitskontrolle Nr.");
            builder.OpenComponent<RadzenTextBox>(6);
            builder.AddComponentParameter(7, "Style", "width: 100%");
            builder.AddComponentParameter(8, "Placeholder", "Wird vergeben...");
            builder.AddComponentParameter(9, "ReadOnly", true);
            // The number box is always read-only and shows the placeholder while no number exists.
            builder.AddComponentParameter(10, "Value", EffectivenessDTO!.No);
            builder.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EffectivenessDTO!.No = value));
            builder.AddComponentParameter(12, "ValueExpression", (Expression<Func<string>>)(() => EffectivenessDTO!.No));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "col-sm-3");
            builder.OpenElement(15, "label");
            builder.AddContent(16, "Kontrolle am");
            // OpenRegion gives the helper its own sequence numbers starting at 0, so
            // renderDatePicker can be reused in several places without clashing with this method's
            // numbers.
            builder.OpenRegion(17);
            renderDatePicker(builder, Disabled, EffectivenessDTO.FinishedDate, value => EffectivenessDTO!.FinishedDate = value, () => EffectivenessDTO!.FinishedDate);
            builder.CloseRegion();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "col-sm-3");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "row");

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "col-sm-6");
            builder.OpenElement(24, "label");
            builder.AddContent(25, "Kontrolle durch");
            builder.OpenComponent<ExtendablePersonDropDown>(26);
            builder.AddComponentParameter(27, "Data", AllPersons);
            builder.AddComponentParameter(28, "ValueFieldName", "ResponsibleId");
            builder.AddComponentParameter(29, "Disabled", Disabled);
            builder.AddComponentParameter(30, "Value", EffectivenessDTO.ResponsibleId);
            builder.AddComponentParameter(31, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => EffectivenessDTO!.ResponsibleId = value));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "col-sm-3");
            builder.OpenElement(34, "label");
            builder.AddContent(35, "Ergebnis");
            builder.OpenComponent<RadzenDropDown<EffectivenessState>>(36);
            builder.AddComponentParameter(37, "Style", "width: 100%");
            // GetStates runs on every render of this step and builds new item objects each time.
            builder.AddComponentParameter(38, "Data", GetStates());
            builder.AddComponentParameter(39, "TextProperty", "text");
            builder.AddComponentParameter(40, "ValueProperty", "val");
            builder.AddComponentParameter(41, "Disabled", Disabled);
            builder.AddComponentParameter(42, "Value", EffectivenessDTO.State);
            builder.AddComponentParameter(43, "ValueChanged", EventCallback.Factory.Create<EffectivenessState>(this, value => EffectivenessDTO!.State = value));
            builder.AddComponentParameter(44, "ValueExpression", (Expression<Func<EffectivenessState>>)(() => EffectivenessDTO!.State));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(45, "div");
            builder.AddAttribute(46, "class", "col-sm-3");
            // The board-motion switch is rendered only while the result is BoardDecision, with Ja
            // or Nein beside it following HasBoardMotion. The value stays in the DTO when a
            // different result is chosen.
            if (EffectivenessDTO.State == EffectivenessState.BoardDecision)
            {
                builder.OpenElement(47, "label");
                builder.AddContent(48, "Vorstandsvorlage vorhanden");
                builder.CloseElement();
                builder.OpenElement(49, "div");
                builder.AddAttribute(50, "class", "d-flex");
                builder.OpenComponent<RadzenSwitch>(51);
                builder.AddComponentParameter(52, "class", "me-1");
                builder.AddComponentParameter(53, "Disabled", Disabled);
                builder.AddComponentParameter(54, "Value", EffectivenessDTO.HasBoardMotion);
                builder.AddComponentParameter(55, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => EffectivenessDTO!.HasBoardMotion = value));
                builder.AddComponentParameter(56, "ValueExpression", (Expression<Func<bool>>)(() => EffectivenessDTO!.HasBoardMotion));
                builder.CloseComponent();
                builder.AddContent(57, EffectivenessDTO.HasBoardMotion ? "Ja" : "Nein");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(58, "div");
            builder.AddAttribute(59, "class", "row");

            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "col-sm-6");
            builder.OpenElement(62, "label");
            builder.AddContent(63, "Bemerkung");
            builder.OpenComponent<RadzenTextArea>(64);
            builder.AddComponentParameter(65, "Style", "width: 100%; height: 100%");
            builder.AddComponentParameter(66, "Rows", 4);
            builder.AddComponentParameter(67, "Disabled", Disabled);
            builder.AddComponentParameter(68, "Value", EffectivenessDTO.Remark);
            builder.AddComponentParameter(69, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EffectivenessDTO!.Remark = value));
            builder.AddComponentParameter(70, "ValueExpression", (Expression<Func<string>>)(() => EffectivenessDTO!.Remark));
            builder.CloseComponent();
            // Shows the validator's messages for Remark below the text area.
            builder.OpenComponent<ValidationMessage<string>>(71);
            builder.AddComponentParameter(72, "For", (Expression<Func<string>>)(() => EffectivenessDTO!.Remark));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(73, "div");
            builder.AddAttribute(74, "class", "col-sm-6");
            builder.CloseElement();
            builder.CloseElement();
        }
        /// <summary>
        /// Renders the upload button and the attachment list. The button's IsBusy follows busy so a
        /// second upload is signalled while one runs. The list receives the view list and the view,
        /// download and delete handlers.
        /// </summary>
        private void renderAttachmentsStep(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-sm");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "col-sm h6");
            builder.AddContent(6, "Dateianhänge");
            builder.CloseElement();
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "col-sm-auto");
            builder.OpenComponent<InputFileButton>(9);
            builder.AddComponentParameter(10, "Button", true);
            builder.AddComponentParameter(11, "Text", "Neu");
            builder.AddComponentParameter(12, "Icon", "add_circle_outline");
            builder.AddComponentParameter(13, "IsBusy", busy);
            builder.AddComponentParameter(14, "Disabled", Disabled);
            builder.AddComponentParameter(15, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, onInsertAttachment));
            builder.AddComponentParameter(16, "Capture", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenComponent<AttachmentsList>(17);
            builder.AddComponentParameter(18, "Attachments", (ICollection<Disableable<FileEntry>>)attachments);
            builder.AddComponentParameter(19, "OnViewAttachment", EventCallback.Factory.Create<FileEntry>(this, onViewAttachment));
            builder.AddComponentParameter(20, "OnDownloadAttachment", EventCallback.Factory.Create<FileEntry>(this, onDownloadAttachment));
            builder.AddComponentParameter(21, "OnDeleteAttachment", EventCallback.Factory.Create<FileEntry>(this, onDeleteAttachment));
            builder.CloseComponent();
            builder.CloseElement();
        }
        /// <summary>
        /// Shows either the existing follow-up measure's number or an empty placeholder box. Below
        /// follow the summary fields, the follow-up people, the editor, the dates and the
        /// description.
        /// </summary>
        private void renderResultingMeasureStep(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-sm-3");
            if (EffectivenessDTO!.ResultingMeasure != null)
            {
                Measure resultingMeasure = EffectivenessDTO.ResultingMeasure;
                builder.OpenElement(4, "label");
                builder.AddContent(5, "Maßnahmen-Nr.");
                builder.CloseElement();
                builder.OpenElement(6, "div");
                // AuthorizeView treats the comma-separated roles as alternatives. Users with
                // MeasuresRead or MeasuresWrite see the number as a link to measures/edit/{Id};
                // everyone else sees plain text.
                builder.OpenComponent<AuthorizeView>(7);
                builder.AddComponentParameter(8, "Roles", string.Join(',', "MeasuresRead", "MeasuresWrite"));
                builder.AddAttribute(9, "Authorized", (RenderFragment<AuthenticationState>)(authContext => linkBuilder =>
                {
                    linkBuilder.OpenElement(0, "a");
                    linkBuilder.AddAttribute(1, "href", "measures/edit/" + resultingMeasure.Id.ToString());
                    linkBuilder.AddContent(2, resultingMeasure.No);
                    linkBuilder.CloseElement();
                }));
                builder.AddAttribute(10, "NotAuthorized", (RenderFragment<AuthenticationState>)(authContext => textBuilder =>
                {
                    textBuilder.AddContent(0, resultingMeasure.No);
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(11, "label");
                builder.AddContent(12, "Maßnahmen-Nr. ");
                builder.OpenComponent<RadzenTextBox>(13);
                builder.AddComponentParameter(14, "Style", "width: 100%");
                builder.AddComponentParameter(15, "Placeholder", "Wird vergeben...");
                builder.AddComponentParameter(16, "ReadOnly", true);
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();

            // These summary fields come from onSelectableListChange and show one shared value,
            // "(mehrere)" for several values, or nothing.
            builder.OpenRegion(17);
            renderReadOnlyField(builder, "Objekt", EffectivenessDTO.MeasuresTesteeDescription);
            builder.CloseRegion();
            builder.OpenRegion(18);
            renderReadOnlyField(builder, "Teilbegehung", EffectivenessDTO.MeasuresSubdivisionDescription);
            builder.CloseRegion();
            builder.OpenRegion(19);
            renderReadOnlyField(builder, "Adresse", EffectivenessDTO.MeasuresTesteeAddress);
            builder.CloseRegion();
            builder.CloseElement();

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "row");
            builder.OpenRegion(22);
            // Each call passes the current person id and send flag with its setter and expression,
            // plus the persType string. That string becomes the dropdown's ValueFieldName and also
            // selects the field in onResultingPersonChange.
            renderResultingPerson(builder, "Auftraggebende Person der Folgemaßnahme", EffectivenessDTO.ResultingMeasureResponsibleId,
                EffectivenessDTO.ResultingMeasureSendEmailResponsible, value => EffectivenessDTO!.ResultingMeasureSendEmailResponsible = value,
                () => EffectivenessDTO!.ResultingMeasureSendEmailResponsible, "ResultingMeasureResponsibleId");
            builder.CloseRegion();
            builder.OpenRegion(23);
            renderResultingPerson(builder, "Ausführende Person der Folgemaßnahme", EffectivenessDTO.ResultingMeasureExecutorId,
                EffectivenessDTO.ResultingMeasureSendEmailExecutor, value => EffectivenessDTO!.ResultingMeasureSendEmailExecutor = value,
                () => EffectivenessDTO!.ResultingMeasureSendEmailExecutor, "ResultingMeasureExecutorId");
            builder.CloseRegion();
            builder.CloseElement();

            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "row");
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "col-sm-6");
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "w-100 d-flex justify-content-between");
            builder.OpenElement(30, "label");
            builder.AddAttribute(31, "class", "mb-0");
            builder.AddAttribute(32, "style", "width: unset;");
            builder.AddContent(33, "Bearbeiter");
            builder.CloseElement();
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "d-flex");
            builder.OpenComponent<EditorEmailErrorIcon>(36);
            builder.CloseComponent();
            builder.AddContent(37, "E-Mail");
            builder.OpenComponent<RadzenSwitch>(38);
            // The editor's switch depends on the current user's e-mail rather than on a chosen
            // person. It is disabled when the step is read-only or no address is known.
            builder.AddComponentParameter(39, "Disabled", resultingReadOnly || string.IsNullOrEmpty(editorEmail));
            builder.AddComponentParameter(40, "Value", EffectivenessDTO.ResultingMeasureSendEmailEditor);
            builder.AddComponentParameter(41, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => EffectivenessDTO!.ResultingMeasureSendEmailEditor = value));
            builder.AddComponentParameter(42, "ValueExpression", (Expression<Func<bool>>)(() => EffectivenessDTO!.ResultingMeasureSendEmailEditor));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenComponent<RadzenTextBox>(43);
            builder.AddComponentParameter(44, "Style", "width: 100%");
            // The current user's name appears only while no follow-up exists; once one exists,
            // this box is left empty.
            builder.AddComponentParameter(45, "Value", EffectivenessDTO.ResultingMeasure == null ? editorDescription : null);
            builder.AddComponentParameter(46, "Disabled", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.OpenRegion(47);
            renderResultingPerson(builder, "Kopie an", EffectivenessDTO.ResultingMeasureCopyToId,
                EffectivenessDTO.ResultingMeasureSendEmailCopyTo, value => EffectivenessDTO!.ResultingMeasureSendEmailCopyTo = value,
                () => EffectivenessDTO!.ResultingMeasureSendEmailCopyTo, "ResultingMeasureCopyToId");
            builder.CloseRegion();
            builder.CloseElement();

            builder.OpenElement(48, "div");
            builder.AddAttribute(49, "class", "row");
            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "class", "col-sm-3");
            builder.OpenElement(52, "label");
            builder.AddContent(53, "Start ");
            builder.OpenRegion(54);
            renderDatePicker(builder, resultingReadOnly, EffectivenessDTO.ResultingMeasureStartDate, value => EffectivenessDTO!.ResultingMeasureStartDate = value, () => EffectivenessDTO!.ResultingMeasureStartDate);
            builder.CloseRegion();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(55, "div");
            builder.AddAttribute(56, "class", "col-sm-3");
            builder.OpenElement(57, "label");
            builder.AddContent(58, "Termin ");
            builder.OpenRegion(59);
            renderDatePicker(builder, resultingReadOnly, EffectivenessDTO.ResultingMeasureTargetDate, value => EffectivenessDTO!.ResultingMeasureTargetDate = value, () => EffectivenessDTO!.ResultingMeasureTargetDate);
            builder.CloseRegion();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "row this-fullsize-textarea this-measurement");
            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "col-sm-12");
            builder.OpenElement(64, "label");
            builder.AddContent(65, "Beschreibung der Folgemaßnahme");
            builder.OpenComponent<RadzenTextArea>(66);
            builder.AddComponentParameter(67, "Style", "width: 100%; height: 80%");
            // The text area is disabled unless the result is Defined (not effective). Separately, it is
            // read-only once a follow-up exists or the form is disabled.
            builder.AddComponentParameter(68, "Disabled", EffectivenessDTO.State != EffectivenessState.Defined);
            builder.AddComponentParameter(69, "ReadOnly", resultingReadOnly);
            // The placeholder shows the default text built from the selected measures, so the user
            // sees it before taking it over.
            builder.AddComponentParameter(70, "Placeholder", defaultMeasurement);
            builder.AddComponentParameter(71, "Value", EffectivenessDTO.ResultingMeasurement);
            builder.AddComponentParameter(72, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EffectivenessDTO!.ResultingMeasurement = value));
            builder.AddComponentParameter(73, "ValueExpression", (Expression<Func<string>>)(() => EffectivenessDTO!.ResultingMeasurement));
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<string>>(74);
            builder.AddComponentParameter(75, "For", (Expression<Func<string>>)(() => EffectivenessDTO!.ResultingMeasurement));
            builder.CloseComponent();
            builder.OpenComponent<RadzenButton>(76);
            builder.AddComponentParameter(77, "Text", "Vorgabe übernehmen");
            // The button is enabled only when the step is editable, the text is still empty and a
            // default exists, which are the same conditions onDefaultMeasureClick checks.
            builder.AddComponentParameter(78, "Disabled", resultingReadOnly || !string.IsNullOrEmpty(EffectivenessDTO.ResultingMeasurement) || string.IsNullOrEmpty(defaultMeasurement));
            builder.AddComponentParameter(79, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, onDefaultMeasureClick));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
        /// <summary>
        /// Renders a captioned, read-only text box in a quarter-width column. It has no
        /// ValueChanged, so it only displays the value.
        /// </summary>
        private void renderReadOnlyField(RenderTreeBuilder builder, string caption, string value)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-sm-3");
            builder.OpenElement(2, "label");
            builder.AddContent(3, caption);
            builder.OpenComponent<RadzenTextBox>(4);
            builder.AddComponentParameter(5, "Style", "width: 100%");
            builder.AddComponentParameter(6, "Value", value);
            builder.AddComponentParameter(7, "ReadOnly", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }
        /// <summary>
        /// Shared date picker for the check date and the follow-up dates, always called inside a
        /// region. The "dd.MM.yyyy" format shows day, month and four-digit year separated by dots.
        /// ValueExpression ties validation to the DTO property behind the picker.
        /// </summary>
        private void renderDatePicker(RenderTreeBuilder builder, bool disabled, DateTime? value, Action<DateTime?> setValue, Expression<Func<DateTime?>> valueExpression)
        {
            builder.OpenComponent<RadzenDatePicker<DateTime?>>(0);
            builder.AddComponentParameter(1, "Style", "width: 100%");
            builder.AddComponentParameter(2, "DateFormat", "dd.MM.yyyy");
            builder.AddComponentParameter(3, "Disabled", disabled);
            builder.AddComponentParameter(4, "Value", value);
            builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, setValue));
            builder.AddComponentParameter(6, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }
        /// <summary>
        /// Renders one follow-up person block: a caption, an e-mail error icon and send switch, and
        /// a person dropdown. The current value, the send flag's setter and expression, and
        /// persType all come from the caller.
        /// </summary>
        private void renderResultingPerson(RenderTreeBuilder builder, string caption, int? persId, bool sendEmail, Action<bool> setSendEmail, Expression<Func<bool>> sendEmailExpression, string persType)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-sm-6");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "w-100 d-flex justify-content-between");
            builder.OpenElement(4, "label");
            builder.AddAttribute(5, "class", "mb-0");
            builder.AddAttribute(6, "style", "width: unset;");
            builder.AddContent(7, caption);
            builder.CloseElement();
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "d-flex");
            builder.OpenComponent<EmailErrorIcon>(10);
            // The icon receives the person's LastEmailError, and the switch is disabled when the
            // step is read-only or the person has no address.
            builder.AddComponentParameter(11, "Error", personEmailError(persId));
            builder.CloseComponent();
            builder.AddContent(12, "E-Mail");
            builder.OpenComponent<RadzenSwitch>(13);
            builder.AddComponentParameter(14, "Disabled", resultingReadOnly || string.IsNullOrEmpty(personEmail(persId)));
            builder.AddComponentParameter(15, "Value", sendEmail);
            builder.AddComponentParameter(16, "ValueChanged", EventCallback.Factory.Create<bool>(this, setSendEmail));
            builder.AddComponentParameter(17, "ValueExpression", sendEmailExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenComponent<ExtendablePersonDropDown>(18);
            builder.AddComponentParameter(19, "Value", persId);
            builder.AddComponentParameter(20, "Data", AllPersons);
            // Changes go through onResultingPersonChange rather than a plain setter, so the send
            // flag is cleared when the new person has no address.
            builder.AddComponentParameter(21, "ValueChanged", EventCallback.Factory.Create<int?>(this, newPersId => onResultingPersonChange(newPersId, persType)));
            builder.AddComponentParameter(22, "ValueFieldName", persType);
            builder.AddComponentParameter(23, "Disabled", resultingReadOnly);
            builder.CloseComponent();
            builder.CloseElement();
        }

    }
}
