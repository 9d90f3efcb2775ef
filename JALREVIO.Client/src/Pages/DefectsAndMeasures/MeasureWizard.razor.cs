/*
 * Renders a five-step wizard for editing one MeasureDTO, built by hand in BuildRenderTree. An
 * EditForm holds a FluentValidation validator and a RadzenSteps control whose items cover defects,
 * general data, attachments, the measure itself and its completion. Every handler edits the
 * parent-supplied MeasureDTO in place, and the parent learns of submit, cancel, back and close
 * only through the EventCallback parameters. Forward navigation, submit and close run rule sets
 * Tab1 to Tab3 in order, set MeasureDTO.DisplayStep before each check, and move the steps control
 * to the first tab that fails. Selecting defects derives a default measure text and shared
 * descriptive fields, choosing probability and impact derives the risk, and uploads and deletions
 * keep MeasuresFileEntries and the local attachments list in step.
 */
using BlazorPro.Spinkit;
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
using Radzen;
using Radzen.Blazor;
using System.Linq.Expressions;
using System.Security.Claims;

namespace JALREVIO.Client.Pages.DefectsAndMeasures
{
    [Authorize]
    public class MeasureWizard: ComponentBase, IFormComponent
    {
        /// <summary>
        /// Supplied by an ancestor under the name "MessageBox". It is used to show image
        /// attachments and the error dialogs for failed viewing or downloading.
        /// </summary>
        [CascadingParameter(Name = "MessageBox")] protected IMessageBox MessageBox { get; set; }
        /// <summary>
        /// Feeds the SpinLoader that wraps the wizard content. The default of true keeps the
        /// spinner showing when no ancestor cascades a value under this name.
        /// </summary>
        [CascadingParameter(Name = "IsLoading")] protected bool IsLoading { get; set; } = true;
        [Parameter] public string Title { get; set; }
        /// <summary>
        /// The model is edited in place, and every handler writes straight into it.
        /// OnParametersSetAsync tolerates null, but the render methods read MeasureDTO.State and
        /// other members unguarded, so the parent must supply it before the first render.
        /// </summary>
        [Parameter] public MeasureDTO MeasureDTO { get; set; }
        /// <summary>
        /// The lookup source for onPersonChange, which copies email and description, and for
        /// personEmailError. The same list is handed to all three person drop-downs.
        /// </summary>
        [Parameter] public List<Person> AllPersons { get; set; } = new List<Person>();
        /// <summary>
        /// Invoked only after the "All" rule set passes in onSubmit. Otherwise the wizard navigates
        /// to the first failing tab instead.
        /// </summary>
        [Parameter] public EventCallback OnValidSubmit { get; set; }
        [Parameter] public EventCallback OnCancel { get; set; }
        [Parameter] public EventCallback OnBack { get; set; }
        /// <summary>
        /// Invoked only after the "All" rule set passes in onMeasureClose. The validation path is
        /// the same as for submit.
        /// </summary>
        [Parameter] public EventCallback OnMeasureClose { get; set; }
        /// <summary>
        /// Read-only mode. It locks the inputs, the attachment upload and the person drop-downs,
        /// hides the close and submit/cancel buttons, and lets onStepChange switch tabs without
        /// validating.
        /// </summary>
        [Parameter] public bool Disabled { get; set; }
        /// <summary>
        /// Used only by onDownloadAttachment to start a browser download from a URL.
        /// </summary>
        [Inject] private JalrevioJs js { get; set; }
        /// <summary>
        /// Uploads new attachments and builds download URLs for existing ones.
        /// </summary>
        [Inject] private IFileRepo fileRepo { get; set; }
        [Inject] private LocalRepo local { get; set; }
        /// <summary>
        /// Queried once per parameter set to fill the editor name and editorEmail from the
        /// signed-in user.
        /// </summary>
        [Inject] private AuthenticationStateProvider auth { get; set; }

        /// <summary>
        /// Captured from the RadzenSteps render. The validation paths set its SelectedIndex to pull
        /// the user back to a tab that failed a rule set.
        /// </summary>
        private RadzenSteps steps;
        /// <summary>
        /// Captured when the content template renders. The null-unchecked Validate calls in
        /// onSubmit, onStepChange and onMeasureClose rely on that template having rendered first.
        /// </summary>
        private Blazored.FluentValidation.FluentValidationValidator validator;
        public EditForm Form { get; set; }
        /// <summary>
        /// A separate validator instance used by isModelValid. It runs outside the EditContext, so
        /// its results never appear as validation messages.
        /// </summary>
        private MeasureDTOValidator modelValidator = new MeasureDTOValidator();
        /// <summary>
        /// The distinct CheckpointAction texts of the selected defects, separated by blank lines.
        /// Serves as the placeholder of the measure text and as the value copied by
        /// onDefaultMeasureClick.
        /// </summary>
        string defaultMeasurement = "";
        /// <summary>
        /// Email of the signed-in user. When it is empty, the editor's email switch is disabled.
        /// </summary>
        string editorEmail = "";
        /// <summary>
        /// Drives the busy indicator of the upload button while onInsertAttachment is running.
        /// </summary>
        private bool busy;
        /// <summary>
        /// Drives the busy indicator of the close button while onMeasureClose is running, including
        /// its early returns.
        /// </summary>
        private bool closeBusy;
        /// <summary>
        /// The view-model mirror of MeasureDTO.MeasuresFileEntries handed to AttachmentsList. Each
        /// item wraps the same FileEntry instance as the DTO entry, which onDeleteAttachment relies
        /// on to find both.
        /// </summary>
        List<Disableable<FileEntry>> attachments = new List<Disableable<FileEntry>>();

        /// <summary>
        /// Runs on every parameter set, not only the first. Each time the parent re-renders with
        /// parameters, it resets the step, rebuilds the attachments and overwrites the editor and
        /// the four email flags.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (MeasureDTO != null)
            {
                // Starts every parameter set on the first tab. The validation paths later move
                // DisplayStep to the tab being checked.
                MeasureDTO.DisplayStep = 0;

                // Rebuilt from the DTO on each parameter set, so local-only state is replaced. An
                // entry carrying a DefectId stays locked even when the wizard is editable. For
                // example, a file with DefectId 7 cannot be deleted here, while a file without one
                // follows Disabled.
                attachments = MeasureDTO.MeasuresFileEntries.Select(x => new Disableable<FileEntry>
                {
                    Disabled = Disabled || x.DefectId.HasValue,
                    Description = x.FileEntry.Description,
                    Item = x.FileEntry
                }).ToList();

                // With true, Scope, SubdivisionDescription, TesteeDescription and TesteeAddress
                // are only filled in when currently null, so values loaded with the measure
                // survive. defaultMeasurement is recomputed regardless.
                onSelectableDefectListChange(true);

                // The await happens after the synchronous setup above, so the attachments and
                // derived fields are already in place if a render occurs while the authentication
                // state is pending.
                ClaimsPrincipal currentUser = (await auth.GetAuthenticationStateAsync()).User;
                // The editor shown and stored is always the user who opened the wizard, replacing
                // whatever EditorDescription the DTO arrived with.
                MeasureDTO.EditorDescription = currentUser.Identity.Name;
                editorEmail = currentUser.Email();

                // All four notification switches start off on every parameter set, so sending
                // email is always an explicit choice in this session.
                MeasureDTO.SendEmailEditor = false;
                MeasureDTO.SendEmailResponsible = false;
                MeasureDTO.SendEmailExecutor = false;
                MeasureDTO.SendEmailCopyTo = false;
            }

            await base.OnParametersSetAsync();
        }

        /// <summary>
        /// The submit path handed to SubmitCancelButton. A full pass calls the parent. Otherwise
        /// the tabs are walked in order to show the first one whose rule set fails.
        /// </summary>
        private async Task onSubmit()
        {
            // "All" covers the whole model. Passing it is the only way OnValidSubmit is reached.
            if (validator.Validate(options => options.IncludeRuleSets("All")))
            {
                await OnValidSubmit.InvokeAsync();
            } 
            else
            {

                // Remembered so DisplayStep can be put back if no single tab's rule set explains
                // the failure.
                int? originalStep = MeasureDTO.DisplayStep;
                // DisplayStep is set to the tab being checked before each tab's validation, and it
                // stays at that tab when the check fails.
                MeasureDTO.DisplayStep = 1;
                if (!validator.Validate(options => options.IncludeRuleSets("Tab1")))
                {
                    // Moves the steps control to the failing tab. Index 1 is the general tab in
                    // renderSteps.
                    steps.SelectedIndex = 1;
                    return;
                }

                MeasureDTO.DisplayStep = 2;
                if (!validator.Validate(options => options.IncludeRuleSets("Tab2")))
                {
                    steps.SelectedIndex = 2;
                    return;
                }

                MeasureDTO.DisplayStep = 3;
                if (!validator.Validate(options => options.IncludeRuleSets("Tab3")))
                {
                    steps.SelectedIndex = 3;
                    return;
                }

                // Reached when "All" failed but Tab1, Tab2 and Tab3 each passed. The step is
                // restored, the user stays where they were, and the parent is not called.
                MeasureDTO.DisplayStep = originalStep;
            }
        }

        /// <summary>
        /// Receives the index the user moved to. Moving forward validates each tab being skipped,
        /// in order. For example, going from 0 to 3 checks Tab1, then Tab2, then sets DisplayStep
        /// to 3. Going to 4 also checks Tab3 and, if all pass, leaves DisplayStep at 3 because the
        /// final else branch is not taken. Moving to 0 or 1 never validates.
        /// </summary>
        private void onStepChange(int step)
        {
            // In read-only mode the user may jump anywhere. Nothing is validated, since nothing
            // can be edited.
            if (Disabled)
            {
                MeasureDTO.DisplayStep = step;
                return;
            }

            // Only steps beyond the general tab require Tab1 to pass.
            if (step > 1)
            {
                MeasureDTO.DisplayStep = 1;
                if (!validator.Validate(options => options.IncludeRuleSets("Tab1")))
                {
                    // Forces the control back to the general tab, overriding the step the user
                    // picked.
                    steps.SelectedIndex = 1;
                    return;
                }
            }

            // Steps beyond the attachments tab additionally require Tab2 to pass.
            if (step > 2)
            {
                MeasureDTO.DisplayStep = 2;
                if (!validator.Validate(options => options.IncludeRuleSets("Tab2")))
                {
                    steps.SelectedIndex = 2;
                    return;
                }
            }

            // Only the completion step, index 4, requires Tab3 to pass.
            if (step > 3)
            {
                MeasureDTO.DisplayStep = 3;
                if (!validator.Validate(options => options.IncludeRuleSets("Tab3")))
                {
                    steps.SelectedIndex = 3;
                    return;
                }
            } else
            {
                // Steps 0 to 3 record the target directly once the checks above have passed.
                MeasureDTO.DisplayStep = step;
            }
        }

        /// <summary>
        /// Recomputes values derived from the currently selected defects. With fromParameterSet
        /// false, as from the defect list's OnChange, every derived field is overwritten. With
        /// true, only the fields that are still null are filled.
        /// </summary>
        private void onSelectableDefectListChange(bool fromParameterSet)
        {
            // Only defects whose Selected flag is set contribute. With none selected, every branch
            // below takes its empty case.
            List<DefectDTO> selectableDefects = MeasureDTO.DefectDTOs.Where(x => x.Selected).ToList();
            // Duplicate actions collapse, so three defects sharing one CheckpointAction yield a
            // single text, and two different actions yield two texts separated by an empty line. A
            // null action contributes an empty entry, because string.Join treats null as empty.
            defaultMeasurement = string.Join(Environment.NewLine + Environment.NewLine, 
                selectableDefects.Select(x => x.CheckpointAction).Distinct());


            // Scope is kept only when exactly one distinct scope exists among the selected
            // defects. Two different scopes, or no selection, clear it to null.
            if (!fromParameterSet || !MeasureDTO.Scope.HasValue)
            {
                var scopes = selectableDefects.Select(x => x.Scope).Distinct();
                if (scopes.Count() == 1)
                {
                    MeasureDTO.Scope = scopes.First();
                }
                else
                {
                    MeasureDTO.Scope = null;
                }
            }


            // The count of distinct values picks the text. One value is copied, more than one
            // gives "(mehrere)", and none gives "". For example, selected defects in subdivisions
            // A, A and B produce "(mehrere)".
            if (!fromParameterSet || MeasureDTO.SubdivisionDescription == null)
            {
                var subdivisions = selectableDefects.Select(x => x.SubdivisionDescription).Distinct();
                if (subdivisions.Count() == 1)
                {
                    MeasureDTO.SubdivisionDescription = subdivisions.First();
                }
                else if (subdivisions.Count() > 1)
                {
                    MeasureDTO.SubdivisionDescription = "(mehrere)";
                }
                else
                {
                    MeasureDTO.SubdivisionDescription = "";
                }
            }

            // Uses the same one, many or none rule as the subdivision, applied to the testee
            // description.
            if (!fromParameterSet || MeasureDTO.TesteeDescription == null)
            {
                var testees = selectableDefects.Select(x => x.TesteeDescription).Distinct();
                if (testees.Count() == 1)
                {
                    MeasureDTO.TesteeDescription = testees.First();
                }
                else if (testees.Count() > 1)
                {
                    MeasureDTO.TesteeDescription = "(mehrere)";
                }
                else
                {
                    MeasureDTO.TesteeDescription = "";
                }
            }

            // Uses the same one, many or none rule, applied to the testee address.
            if (!fromParameterSet || MeasureDTO.TesteeAddress == null)
            {
                var addresses = selectableDefects.Select(x => x.TesteeAddress).Distinct();
                if (addresses.Count() == 1)
                {
                    MeasureDTO.TesteeAddress = addresses.First();
                }
                else if (addresses.Count() > 1)
                {
                    MeasureDTO.TesteeAddress = "(mehrere)";
                }
                else
                {
                    MeasureDTO.TesteeAddress = "";
                }
            }
        }

        /// <summary>
        /// Copies the derived default text only into an empty measure text, so typed text is never
        /// overwritten. This is the same condition that enables the button in renderMeasureStep.
        /// </summary>
        private void onDefaultMeasureClick()
        {
            if (string.IsNullOrEmpty(MeasureDTO.Measurement) && !string.IsNullOrEmpty(defaultMeasurement)) 
            { 
                MeasureDTO.Measurement = this.defaultMeasurement;
                // Notifying the EditContext makes validators and the ValidationMessage for
                // Measurement re-evaluate the programmatically set value.
                Form.EditContext.NotifyFieldChanged(Form.EditContext.Field("Measurement"));
            }
        }

        /// <summary>
        /// Handed to SubmitCancelButton as IsModelValid. The argument is only type-checked;
        /// validation always runs against this component's MeasureDTO.
        /// </summary>
        private bool isModelValid(object model)
        {
            if (model is MeasureDTO measureDTO)
            {
                // Runs the "All" rule set on modelValidator directly, so the check has no side
                // effects on the form's validation messages.
                FluentValidation.Results.ValidationResult validationResult = modelValidator.Validate(FluentValidation.ValidationContext<MeasureDTO>.CreateWithOptions(MeasureDTO, (opts) =>
                        {
                            opts.IncludeRuleSets("All");
                        }));
                return validationResult.IsValid;
            }

            // Any model that is not a MeasureDTO counts as invalid.
            return false;
        }

        /// <summary>
        /// Forwards the cancel button of SubmitCancelButton to the parent.
        /// </summary>
        public async Task onCancel()
        {
            await OnCancel.InvokeAsync();
        }

        /// <summary>
        /// Forwards the back-arrow button in the title bar to the parent.
        /// </summary>
        public async Task onBack()
        {
            await OnBack.InvokeAsync();
        }

        /// <summary>
        /// Builds drop-down items whose "val" and "text" property names match the ValueProperty and
        /// TextProperty set in renderMeasureStep. Entries come in Enum.GetValues order, and a new
        /// list is built on each render.
        /// </summary>
        private List<object> GetProbabilities()
        {
            List<object> list = new();
            foreach (MeasureProbabilityType value in Enum.GetValues(typeof(MeasureProbabilityType)))
            {
                list.Add(new { val = value, text = value.GetDescription() });
            }

            return list;
        }

        /// <summary>
        /// Builds the impact drop-down items in the same "val"/"text" shape as GetProbabilities,
        /// also rebuilt on each render.
        /// </summary>
        private List<object> GetImpacts()
        {
            List<object> list = new();
            foreach (MeasureImpactType value in Enum.GetValues(typeof(MeasureImpactType)))
            {
                list.Add(new { val = value, text = value.GetDescription() });
            }

            return list;
        }

        /// <summary>
        /// Takes the new probability from the event argument rather than from
        /// MeasureDTO.Probability, so the result doesn't depend on whether ValueChanged has already
        /// stored it. A null argument, as when the selection is cleared, fails the type test and
        /// leaves Risk unchanged.
        /// </summary>
        private void onProbabilityChange(object item)
        {
            if (item is MeasureProbabilityType probability)
            {
                MeasureDTO.Risk = CalculateRisk(probability, MeasureDTO.Impact);
            }
        }

       /// <summary>
       /// Mirrors onProbabilityChange, pairing the new impact with the stored Probability. A
       /// missing Probability makes CalculateRisk return null.
       /// </summary>
       private void onImpactChange(object item)
        {
            if (item is MeasureImpactType impact)
            {
                MeasureDTO.Risk = CalculateRisk(MeasureDTO.Probability, impact);
            }
        }

        /// <summary>
        /// A 4×4 matrix from probability (rows) and impact (Minor, Manageable, Critical,
        /// Catastrophic) to risk. Minor gives Low, Low, Lift, Lift. LittleProbable gives Low, Lift,
        /// Lift, High. Probable gives Lift, Lift, High, High. HighlyLikely gives Lift, High, High,
        /// High. For example, Probable with Critical yields High.
        /// </summary>
        private MeasureRiskType? CalculateRisk(MeasureProbabilityType? probability, MeasureImpactType? impact)
        {
            // A risk exists only when both inputs are chosen, so the risk box shows nothing until
            // then.
            if (!probability.HasValue || !impact.HasValue)
            {
                return null;
            }

            if (probability.HasValue)
            {
                switch (probability.Value)
                {
                    // Lowest probability: only Critical or Catastrophic impact raises the risk,
                    // and only to Lift.
                    case MeasureProbabilityType.Minor:
                        if (impact.HasValue)
                        {
                            switch (impact.Value)
                            {
                                case MeasureImpactType.Minor:
                                    return MeasureRiskType.Low;
                                case MeasureImpactType.Manageable:
                                    return MeasureRiskType.Low;
                                case MeasureImpactType.Critical:
                                    return MeasureRiskType.Lift;
                                case MeasureImpactType.Catastrophic:
                                    return MeasureRiskType.Lift;
                            }
                        }
                        // Reached only for an impact value not listed above.
                        return null;
                    // One step up: Manageable impact already gives Lift, and Catastrophic gives
                    // High.
                    case MeasureProbabilityType.LittleProbable:
                        if (impact.HasValue)
                        {
                            switch (impact.Value)
                            {
                                case MeasureImpactType.Minor:
                                    return MeasureRiskType.Low;
                                case MeasureImpactType.Manageable:
                                    return MeasureRiskType.Lift;
                                case MeasureImpactType.Critical:
                                    return MeasureRiskType.Lift;
                                case MeasureImpactType.Catastrophic:
                                    return MeasureRiskType.High;
                            }
                        }
                        return null;
                    // Probable never yields Low: Minor and Manageable give Lift, Critical and
                    // above give High.
                    case MeasureProbabilityType.Probable:
                        if (impact.HasValue)
                        {
                            switch (impact.Value)
                            {
                                case MeasureImpactType.Minor:
                                    return MeasureRiskType.Lift;
                                case MeasureImpactType.Manageable:
                                    return MeasureRiskType.Lift;
                                case MeasureImpactType.Critical:
                                    return MeasureRiskType.High;
                                case MeasureImpactType.Catastrophic:
                                    return MeasureRiskType.High;
                            }
                        }
                        return null;
                    // Highest probability: every impact above Minor gives High.
                    case MeasureProbabilityType.HighlyLikely:
                        if (impact.HasValue)
                        {
                            switch (impact.Value)
                            {
                                case MeasureImpactType.Minor:
                                    return MeasureRiskType.Lift;
                                case MeasureImpactType.Manageable:
                                    return MeasureRiskType.High;
                                case MeasureImpactType.Critical:
                                    return MeasureRiskType.High;
                                case MeasureImpactType.Catastrophic:
                                    return MeasureRiskType.High;
                            }
                        }
                        return null;
                }
            }

            // Reached only for a probability value not handled by the switch.
            return null;
        }
        /// <summary>
        /// Any failure while showing the image is reduced to a generic error dialog, and the
        /// exception is not rethrown.
        /// </summary>
        private async Task onViewAttachment(FileEntry fileEntry)
        {
            try
            {
                await MessageBox.ShowImage(fileEntry);
            }
            catch (Exception ex)
            {
                await MessageBox.Show("Fehler", $"Der Anhang konnte nicht angezeigt werden.");
            }
        }

        /// <summary>
        /// Combines a URL from fileRepo with a file name taken from the last segment of
        /// StorageLocation, then lets JavaScript start the browser download. For example,
        /// "files/abc/report.pdf" downloads as "report.pdf".
        /// </summary>
        private async Task onDownloadAttachment(FileEntry fileEntry)
        {
            try
            {
                string FileUrl = fileRepo.GetDownloadUrl(fileEntry);
                // Path.GetFileName accepts both slash styles on Windows, but only '/' elsewhere.
                // Where a separator is not recognised, the whole string becomes the name.
                string FileName = Path.GetFileName(fileEntry.StorageLocation);

                await js.TriggerFileDownloadAsync(FileName, FileUrl);
            }
            catch (Exception ex)
            {
                await MessageBox.Show($"Der Anhang konnte nicht heruntergeladen werden.", "Fehler");
            }
        }

        /// <summary>
        /// Uploads the picked file, then registers it in both MeasureDTO.MeasuresFileEntries and
        /// attachments. If the repository reports Uploaded as false, nothing is added and no
        /// message is shown. Exceptions propagate to the caller after the finally block clears
        /// busy.
        /// </summary>
        private async Task onInsertAttachment(InputFileChangeEventArgs e)
        {
            try
            {
                // Set before the await, so the upload button shows as busy for the whole transfer.
                busy = true;
                UploadResult upload = await fileRepo.SendFile(e.File);

                if (upload.Uploaded)
                {
                    // The FileEntry carries the repository's display name, storage location and
                    // type. LastEdit is local time.
                    FileEntry FileEntry = new FileEntry
                    {
                        DisplayFilename = upload.DisplayFilename,
                        StorageLocation = upload.StorageLocation,
                        FileType = upload.FileType,
                        LastEdit = DateTime.Now
                    };

                    // Guards the DTO side only. The attachments list below is updated regardless.
                    if (MeasureDTO != null)
                    {
                        MeasureDTO.MeasuresFileEntries.Add(new MeasuresFileEntries
                        {
                            MeasureId = MeasureDTO.Id,
                            FileEntry = FileEntry
                        });
                    }
                    // Newly uploaded entries have no DefectId, so they are always deletable,
                    // unlike some entries loaded in OnParametersSetAsync.
                    attachments.Add(new Disableable<FileEntry>
                    {
                        Disabled = false,
                        Item = FileEntry
                    });
                    // Form is assigned by the reference capture in BuildRenderTree. Notifying the
                    // field and the validation state lets rules on MeasuresFileEntries re-evaluate
                    // against the new count.
                    if (Form?.EditContext != null)
                    {
                        Form.EditContext.NotifyFieldChanged(Form.EditContext.Field("MeasuresFileEntries"));
                        Form.EditContext.NotifyValidationStateChanged();
                    }
                }
            }
            catch (Exception)
            {
                // Rethrows unchanged. Its only effect is that the finally block still runs first.
                throw;
            }
            finally
            {
                busy = false;
            }
        }
        /// <summary>
        /// Both lists are searched by comparing FileEntry with ==. The instance AttachmentsList
        /// passes back must therefore be the one stored in both lists, which holds because each
        /// attachments item wraps the same FileEntry object as its DTO entry.
        /// </summary>
        private void onDeleteAttachment(FileEntry fileEntry)
        {
            int index = MeasureDTO.MeasuresFileEntries.FindIndex(x => x.FileEntry == fileEntry);
            // Removes the DTO entry only when it is present. Nothing is removed when there is no
            // match.
            if (index >= 0)
            {
                MeasureDTO.MeasuresFileEntries.RemoveAt(index);
            }

            // The attachments item is found the same way, by its wrapped FileEntry.
            index = attachments.FindIndex(x => x.Item == fileEntry);
            attachments.RemoveAt(index);

            // Re-runs validation for MeasuresFileEntries, as after an upload, so count-based rules
            // see the removal.
            if (Form?.EditContext != null)
            {
                Form.EditContext.NotifyFieldChanged(Form.EditContext.Field("MeasuresFileEntries"));
                Form.EditContext.NotifyValidationStateChanged();
            }
        }
        /// <summary>
        /// Handles all three person drop-downs. persType must equal one of the ValueFieldName
        /// strings used in renderGeneralStep; any other value changes nothing. A null or unknown id
        /// leaves newPers null, so email and description become null and that role's send flag is
        /// cleared. The flag is only ever cleared here, never set.
        /// </summary>
        private void onPersonChange(int? newPersId, string persType)
        {
            Person newPers = AllPersons.Find(p => p.Id == newPersId);
            switch (persType)
            {
                case "ExecutorId":
                    MeasureDTO.ExecutorId = newPersId;
                    MeasureDTO.ExecutorEmail = newPers?.Email;
                    MeasureDTO.ExecutorDescription = newPers?.Description;
                    if (string.IsNullOrEmpty(newPers?.Email))
                    {
                        // Keeps the email switch from staying on for a person without an address,
                        // since the switch itself is then disabled and could not be turned off.
                        MeasureDTO.SendEmailExecutor = false;
                    }
                    break;
                case "ResponsibleId":
                    MeasureDTO.ResponsibleId = newPersId;
                    MeasureDTO.ResponsibleEmail = newPers?.Email;
                    MeasureDTO.ResponsibleDescription = newPers?.Description;
                    if (string.IsNullOrEmpty(newPers?.Email))
                    {
                        MeasureDTO.SendEmailResponsible = false;
                    }
                    break;
                case "CopyToId":
                    MeasureDTO.CopyToId = newPersId;
                    MeasureDTO.CopyToEmail = newPers?.Email;
                    MeasureDTO.CopyToDescription = newPers?.Description;
                    if (string.IsNullOrEmpty(newPers?.Email))
                    {
                        MeasureDTO.SendEmailCopyTo = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the LastEmailError of the person with this id, or null when the list, the id or
        /// the match is missing. The result feeds the EmailErrorIcon beside each role.
        /// </summary>
        private string personEmailError(int? persId)
        {
            return AllPersons?.FirstOrDefault(p => p.Id == persId)?.LastEmailError;
        }

        /// <summary>
        /// Same validation walk as onSubmit, but it ends in OnMeasureClose and keeps closeBusy set
        /// meanwhile. The finally block clears closeBusy on every exit, including the early
        /// returns.
        /// </summary>
        private async Task onMeasureClose()
        {
            try
            {
                closeBusy = true;
                // A full pass delegates to the parent and returns without touching DisplayStep.
                if (validator.Validate(options => options.IncludeRuleSets("All")))
                {
                    await OnMeasureClose.InvokeAsync();

                    return;
                }

                // If no tab's rule set fails below, this value is put back at the end, leaving the
                // user on their current tab.
                int? originalStep = MeasureDTO.DisplayStep;
                MeasureDTO.DisplayStep = 1;
                if (!validator.Validate(options => options.IncludeRuleSets("Tab1")))
                {
                    // Index 1 is the general tab. The remaining checks are skipped.
                    steps.SelectedIndex = 1;
                    return;
                }

                MeasureDTO.DisplayStep = 2;
                if (!validator.Validate(options => options.IncludeRuleSets("Tab2")))
                {
                    steps.SelectedIndex = 2;
                    return;
                }

                MeasureDTO.DisplayStep = 3;
                if (!validator.Validate(options => options.IncludeRuleSets("Tab3")))
                {
                    steps.SelectedIndex = 3;
                    return;
                }

                // Reached when "All" failed although Tab1, Tab2 and Tab3 each passed. The parent
                // is not called.
                MeasureDTO.DisplayStep = originalStep;
            }
            finally
            {
                closeBusy = false;
            }
        }

        /// <summary>
        /// The render tree is written by hand. Sequence numbers are positions within each builder
        /// that Blazor uses to diff renders, and each nested RenderFragment starts its own
        /// numbering at 0, so the numbers must stay fixed per call site.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddComponentParameter(1, "Model", MeasureDTO);
            // EditForm collects unmatched parameters such as "class" and applies them to the
            // rendered form element.
            builder.AddComponentParameter(2, "class", "container d-sm-flex flex-column");
            // The EditContext argument is not used. The form body reads MeasureDTO and the fields
            // directly.
            builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder => renderForm(formBuilder)));
            // Keeps Form current after each render so handlers can reach Form.EditContext.
            builder.AddComponentReferenceCapture(4, value => Form = (EditForm)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Lays out a title row with back, close and submit/cancel buttons, followed by the
        /// spinner-wrapped content that holds the validator, the cascaded DTO and the steps
        /// control.
        /// </summary>
        private void renderForm(RenderTreeBuilder builder)
        {
            // Runs DataAnnotations validation alongside the FluentValidation validator added in
            // the content template.
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "row jalrevio-title");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "d-sm-flex");
            builder.OpenComponent<RadzenButton>(5);
            builder.AddComponentParameter(6, "Icon", "arrow_back");
            // The back button is not tied to Disabled and stays usable in read-only mode.
            builder.AddComponentParameter(7, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, onBack));
            builder.CloseComponent();
            builder.OpenElement(8, "h3");
            builder.AddAttribute(9, "class", "mb-0 ms-2");
            builder.AddContent(10, Title);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "d-sm-flex");
            builder.OpenComponent<RadzenButton>(13);
            builder.AddComponentParameter(14, "Text", "Abschließen");
            builder.AddComponentParameter(15, "Icon", "done");
            builder.AddComponentParameter(16, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(17, "ButtonStyle", ButtonStyle.Secondary);
            // Closing is only offered while the measure is Initial (offen), and the button is hidden entirely
            // in read-only mode.
            builder.AddComponentParameter(18, "Disabled", MeasureDTO.State != MeasureState.Initial);
            builder.AddComponentParameter(19, "Visible", !Disabled);
            // Goes through onMeasureClose, which validates before the parent's OnMeasureClose
            // runs.
            builder.AddComponentParameter(20, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, onMeasureClose));
            builder.AddComponentParameter(21, "IsBusy", closeBusy);
            builder.CloseComponent();
            builder.OpenComponent<SubmitCancelButton>(22);
            builder.AddComponentParameter(23, "Style", "margin-left: 10px");
            // SubmitCancelButton receives isModelValid as a delegate and calls it with a model
            // object, presumably the form's.
            builder.AddComponentParameter(24, "IsModelValid", (Func<object, bool>)isModelValid);
            builder.AddComponentParameter(25, "OnSubmit", EventCallback.Factory.Create(this, onSubmit));
            builder.AddComponentParameter(26, "OnCancel", EventCallback.Factory.Create(this, onCancel));
            // Hidden, like the close button, when the wizard is read-only.
            builder.AddComponentParameter(27, "Visible", !Disabled);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "row jalrevio-content");
            builder.OpenComponent<SpinLoader>(30);
            builder.AddComponentParameter(31, "Center", true);
            // The cascaded IsLoading decides whether the spinner or the content template is shown.
            builder.AddComponentParameter(32, "IsLoading", IsLoading);
            builder.AddAttribute(33, "ContentTemplate", (RenderFragment)(contentBuilder =>
            {
                // These rule sets are the ones the validator applies on its own, for example on
                // field changes. Tab3 and All run only through the explicit Validate calls in
                // onSubmit, onStepChange and onMeasureClose.
                contentBuilder.OpenComponent<Blazored.FluentValidation.FluentValidationValidator>(0);
                contentBuilder.AddComponentParameter(1, "RuleSets", new string[] { "Tab1", "Tab2" });
                contentBuilder.AddComponentParameter(2, "DisableAssemblyScanning", true);
                // Captures the validator instance those explicit Validate calls go through.
                contentBuilder.AddComponentReferenceCapture(3, value => validator = (Blazored.FluentValidation.FluentValidationValidator)value);
                contentBuilder.CloseComponent();

                // Makes the DTO available under the name "MeasureDTO" to any descendant of the
                // steps that declares a cascading parameter of that name.
                contentBuilder.OpenComponent<CascadingValue<MeasureDTO>>(4);
                contentBuilder.AddComponentParameter(5, "Value", MeasureDTO);
                contentBuilder.AddComponentParameter(6, "Name", "MeasureDTO");
                contentBuilder.AddAttribute(7, "ChildContent", (RenderFragment)(stepsBuilder =>
                {
                    stepsBuilder.OpenComponent<RadzenSteps>(0);
                    stepsBuilder.AddComponentParameter(1, "NextText", "Weiter");
                    stepsBuilder.AddComponentParameter(2, "PreviousText", "Zurück");
                    // onStepChange receives the new index and may override it by setting
                    // steps.SelectedIndex when validation fails.
                    stepsBuilder.AddComponentParameter(3, "Change", EventCallback.Factory.Create<int>(this, onStepChange));
                    stepsBuilder.AddAttribute(4, "Steps", (RenderFragment)renderSteps);
                    // Captured so the validation paths can change the selected tab.
                    stepsBuilder.AddComponentReferenceCapture(5, value => steps = (RadzenSteps)value);
                    stepsBuilder.CloseComponent();
                }));
                contentBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Defines the five tabs. Indexes 0 to 4 are what onStepChange receives and what the
        /// validation paths assign to SelectedIndex: 1 is checked by Tab1, 2 by Tab2 and 3 by Tab3,
        /// while 0 has no rule set of its own.
        /// </summary>
        private void renderSteps(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadzenStepsItem>(0);
            builder.AddComponentParameter(1, "Text", "Mängel");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)renderDefectsStep);
            builder.CloseComponent();

            builder.OpenComponent<RadzenStepsItem>(3);
            builder.AddComponentParameter(4, "Text", "Allgemeines");
            builder.AddAttribute(5, "ChildContent", (RenderFragment)renderGeneralStep);
            builder.CloseComponent();

            builder.OpenComponent<RadzenStepsItem>(6);
            builder.AddComponentParameter(7, "Text", "Anhänge");
            builder.AddAttribute(8, "ChildContent", (RenderFragment)renderAttachmentsStep);
            builder.CloseComponent();

            builder.OpenComponent<RadzenStepsItem>(9);
            builder.AddComponentParameter(10, "Text", "Maßnahme");
            builder.AddAttribute(11, "ChildContent", (RenderFragment)renderMeasureStep);
            builder.CloseComponent();

            builder.OpenComponent<RadzenStepsItem>(12);
            builder.AddComponentParameter(13, "Text", "Erledigung");
            // The completion tab is shown only once the measure is Defined or Effective. Before that it
            // has no data to display.
            builder.AddComponentParameter(14, "Visible", MeasureDTO.State == MeasureState.Defined || MeasureDTO.State == MeasureState.Effective);
            builder.AddAttribute(15, "ChildContent", (RenderFragment)renderCompletionStep);
            builder.CloseComponent();
        }

        /// <summary>
        /// Shows the defect list bound to MeasureDTO.DefectDTOs. Toggling a selection re-derives
        /// the measure defaults.
        /// </summary>
        private void renderDefectsStep(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row this-selectable");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-sm-12");
            builder.OpenComponent<SelectableDefectList>(4);
            builder.AddComponentParameter(5, "SelectableItems", MeasureDTO.DefectDTOs);
            // Passes false, so a selection change overwrites scope, subdivision, testee and
            // address even when they already hold values.
            builder.AddComponentParameter(6, "OnChange", EventCallback.Factory.Create(this, () => onSelectableDefectListChange(false)));
            builder.AddComponentParameter(7, "Disabled", Disabled);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the general tab: number, editor, the responsible, executing and copy-to persons
        /// with their email switches, remark, status and target date.
        /// </summary>
        private void renderGeneralStep(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-sm-6");
            builder.OpenElement(4, "label");
            builder.AddContent(5, "Maßnahmen-Nr. ");
            builder.OpenComponent<RadzenTextBox>(6);
            builder.AddComponentParameter(7, "Style", "width: 100%");
            builder.AddComponentParameter(8, "Placeholder", "Wird vergeben...");
            // The number is never editable here. The placeholder shows until MeasureDTO.No holds a
            // value.
            builder.AddComponentParameter(9, "ReadOnly", true);
            builder.AddComponentParameter(10, "Value", MeasureDTO.No);
            builder.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<string>(this, value => MeasureDTO.No = value));
            builder.AddComponentParameter(12, "ValueExpression", (Expression<Func<string>>)(() => MeasureDTO.No));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "col-sm-6");
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "w-100 d-flex justify-content-between");
            builder.OpenElement(17, "label");
            builder.AddAttribute(18, "class", "mb-0");
            builder.AddAttribute(19, "style", "width: unset;");
            builder.AddContent(20, " Bearbeiter ");
            builder.CloseElement();
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "d-flex");
            builder.OpenComponent<EditorEmailErrorIcon>(23);
            builder.CloseComponent();
            builder.AddContent(24, "E-Mail");
            builder.OpenComponent<RadzenSwitch>(25);
            // The editor's switch can only be used when the signed-in user has an email address.
            builder.AddComponentParameter(26, "Disabled", Disabled || string.IsNullOrEmpty(editorEmail));
            builder.AddComponentParameter(27, "Value", MeasureDTO.SendEmailEditor);
            builder.AddComponentParameter(28, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => MeasureDTO.SendEmailEditor = value));
            builder.AddComponentParameter(29, "ValueExpression", (Expression<Func<bool>>)(() => MeasureDTO.SendEmailEditor));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenComponent<RadzenTextBox>(30);
            builder.AddComponentParameter(31, "Style", "width: 100%");
            builder.AddComponentParameter(32, "Disabled", true);
            builder.AddComponentParameter(33, "Value", MeasureDTO.EditorDescription);
            builder.AddComponentParameter(34, "ValueChanged", EventCallback.Factory.Create<string>(this, value => MeasureDTO.EditorDescription = value));
            builder.AddComponentParameter(35, "ValueExpression", (Expression<Func<string>>)(() => MeasureDTO.EditorDescription));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "row");
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "col-sm-6");
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "d-flex justify-content-between");
            builder.OpenElement(42, "label");
            builder.AddAttribute(43, "class", "mb-0");
            builder.AddAttribute(44, "style", "width: unset;");
            builder.AddContent(45, " Auftraggebende Person ");
            builder.CloseElement();
            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "class", "d-flex");
            builder.OpenComponent<EmailErrorIcon>(48);
            // Shows the last recorded email error, if any, for the currently chosen responsible
            // person.
            builder.AddComponentParameter(49, "Error", personEmailError(MeasureDTO.ResponsibleId));
            builder.CloseComponent();
            builder.AddContent(50, "E-Mail");
            builder.OpenComponent<RadzenSwitch>(51);
            // The switch stays disabled while no email is known for the chosen person.
            // onPersonChange clears the flag in that case.
            builder.AddComponentParameter(52, "Disabled", Disabled || string.IsNullOrEmpty(MeasureDTO.ResponsibleEmail));
            builder.AddComponentParameter(53, "Value", MeasureDTO.SendEmailResponsible);
            builder.AddComponentParameter(54, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => MeasureDTO.SendEmailResponsible = value));
            builder.AddComponentParameter(55, "ValueExpression", (Expression<Func<bool>>)(() => MeasureDTO.SendEmailResponsible));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            // Value changes are routed through onPersonChange rather than set directly, so the id,
            // email and description are updated together.
            builder.OpenComponent<ExtendablePersonDropDown>(56);
            builder.AddComponentParameter(57, "Value", MeasureDTO.ResponsibleId);
            builder.AddComponentParameter(58, "Data", AllPersons);
            builder.AddComponentParameter(59, "ValueChanged", EventCallback.Factory.Create<int?>(this, persId => onPersonChange(persId, "ResponsibleId")));
            // This string must match a case label in onPersonChange, and the same holds for the
            // other two drop-downs.
            builder.AddComponentParameter(60, "ValueFieldName", "ResponsibleId");
            builder.AddComponentParameter(61, "Disabled", Disabled);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "col-sm-6");
            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "class", "w-100 d-flex justify-content-between");
            builder.OpenElement(66, "label");
            builder.AddAttribute(67, "class", "mb-0");
            builder.AddAttribute(68, "style", "width: unset;");
            builder.AddContent(69, "Ausführende Person");
            builder.CloseElement();
            builder.OpenElement(70, "div");
            builder.AddAttribute(71, "class", "d-flex");
            builder.OpenComponent<EmailErrorIcon>(72);
            builder.AddComponentParameter(73, "Error", personEmailError(MeasureDTO.ExecutorId));
            builder.CloseComponent();
            builder.AddContent(74, "E-Mail");
            builder.OpenComponent<RadzenSwitch>(75);
            builder.AddComponentParameter(76, "Disabled", Disabled || string.IsNullOrEmpty(MeasureDTO.ExecutorEmail));
            builder.AddComponentParameter(77, "Value", MeasureDTO.SendEmailExecutor);
            builder.AddComponentParameter(78, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => MeasureDTO.SendEmailExecutor = value));
            builder.AddComponentParameter(79, "ValueExpression", (Expression<Func<bool>>)(() => MeasureDTO.SendEmailExecutor));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenComponent<ExtendablePersonDropDown>(80);
            builder.AddComponentParameter(81, "Value", MeasureDTO.ExecutorId);
            builder.AddComponentParameter(82, "Data", AllPersons);
            builder.AddComponentParameter(83, "ValueChanged", EventCallback.Factory.Create<int?>(this, persId => onPersonChange(persId, "ExecutorId")));
            builder.AddComponentParameter(84, "ValueFieldName", "ExecutorId");
            builder.AddComponentParameter(85, "Disabled", Disabled);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(86, "div");
            builder.AddAttribute(87, "class", "row");
            builder.OpenElement(88, "div");
            builder.AddAttribute(89, "class", "col-sm-6");
            builder.OpenElement(90, "label");
            builder.AddContent(91, "Bemerkung");
            builder.OpenComponent<RadzenTextArea>(92);
            builder.AddComponentParameter(93, "Style", "width: 100%; height: 100%");
            builder.AddComponentParameter(94, "Rows", 4);
            builder.AddComponentParameter(95, "Disabled", Disabled);
            builder.AddComponentParameter(96, "Value", MeasureDTO.Remark);
            builder.AddComponentParameter(97, "ValueChanged", EventCallback.Factory.Create<string>(this, value => MeasureDTO.Remark = value));
            builder.AddComponentParameter(98, "ValueExpression", (Expression<Func<string>>)(() => MeasureDTO.Remark));
            builder.CloseComponent();
            // Shows field-level messages for Remark from the EditContext's validators.
            builder.OpenComponent<ValidationMessage<string>>(99);
            builder.AddComponentParameter(100, "For", (Expression<Func<string>>)(() => MeasureDTO.Remark));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(101, "div");
            builder.AddAttribute(102, "class", "col-sm-6");
            builder.OpenElement(103, "div");
            builder.AddAttribute(104, "class", "w-100 d-flex justify-content-between");
            builder.OpenElement(105, "label");
            builder.AddAttribute(106, "class", "mb-0");
            builder.AddAttribute(107, "style", "width: unset;");
            builder.AddContent(108, "Kopie an");
            builder.CloseElement();
            builder.OpenElement(109, "div");
            builder.AddAttribute(110, "class", "d-flex");
            builder.OpenComponent<EmailErrorIcon>(111);
            builder.AddComponentParameter(112, "Error", personEmailError(MeasureDTO.CopyToId));
            builder.CloseComponent();
            builder.AddContent(113, "E-Mail");
            builder.OpenComponent<RadzenSwitch>(114);
            builder.AddComponentParameter(115, "Disabled", Disabled || string.IsNullOrEmpty(MeasureDTO.CopyToEmail));
            builder.AddComponentParameter(116, "Value", MeasureDTO.SendEmailCopyTo);
            builder.AddComponentParameter(117, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => MeasureDTO.SendEmailCopyTo = value));
            builder.AddComponentParameter(118, "ValueExpression", (Expression<Func<bool>>)(() => MeasureDTO.SendEmailCopyTo));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenComponent<ExtendablePersonDropDown>(119);
            builder.AddComponentParameter(120, "Value", MeasureDTO.CopyToId);
            builder.AddComponentParameter(121, "Data", AllPersons);
            // The copy-to person is handled like the other two roles, with its own case label in
            // onPersonChange.
            builder.AddComponentParameter(122, "ValueChanged", EventCallback.Factory.Create<int?>(this, persId => onPersonChange(persId, "CopyToId")));
            builder.AddComponentParameter(123, "ValueFieldName", "CopyToId");
            builder.AddComponentParameter(124, "Disabled", Disabled);
            builder.CloseComponent();

            builder.OpenElement(125, "div");
            builder.AddAttribute(126, "class", "row");
            builder.OpenElement(127, "div");
            builder.AddAttribute(128, "class", "col-sm-6");
            builder.OpenElement(129, "label");
            builder.AddContent(130, "Status");
            builder.OpenComponent<RadzenTextBox>(131);
            builder.AddComponentParameter(132, "Style", "width: 100%");
            // Display only. No ValueChanged is wired, so the status cannot be changed from this
            // tab.
            builder.AddComponentParameter(133, "Value", MeasureDTO.StateDescription);
            builder.AddComponentParameter(134, "Disabled", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(135, "div");
            builder.AddAttribute(136, "class", "col-sm-6");
            builder.OpenElement(137, "label");
            builder.AddContent(138, "Plantermin");
            builder.OpenComponent<RadzenDatePicker<DateTime?>>(139);
            builder.AddComponentParameter(140, "Style", "width: 100%");
            builder.AddComponentParameter(141, "DateFormat", "dd.MM.yyyy");
            builder.AddComponentParameter(142, "Disabled", Disabled);
            builder.AddComponentParameter(143, "Value", (object)MeasureDTO.TargetDate);
            builder.AddComponentParameter(144, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => MeasureDTO.TargetDate = value));
            // The ValueExpression ties the date picker to MeasureDTO.TargetDate for field-level
            // validation.
            builder.AddComponentParameter(145, "ValueExpression", (Expression<Func<DateTime?>>)(() => MeasureDTO.TargetDate));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(146, "div");
            builder.AddAttribute(147, "class", "row");
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the attachments tab: an upload button bound to onInsertAttachment and the
        /// attachments list with view, download and delete handlers.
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
            // Reflects busy, which onInsertAttachment holds for the duration of the upload.
            builder.AddComponentParameter(13, "IsBusy", busy);
            builder.AddComponentParameter(14, "Disabled", Disabled);
            builder.AddComponentParameter(15, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, onInsertAttachment));
            builder.AddComponentParameter(16, "Capture", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenComponent<AttachmentsList>(17);
            // Passes the local view-model list, not the DTO list, so per-item Disabled flags reach
            // AttachmentsList.
            builder.AddComponentParameter(18, "Attachments", (ICollection<Disableable<FileEntry>>)attachments);
            builder.AddComponentParameter(19, "OnViewAttachment", EventCallback.Factory.Create<FileEntry>(this, onViewAttachment));
            builder.AddComponentParameter(20, "OnDownloadAttachment", EventCallback.Factory.Create<FileEntry>(this, onDownloadAttachment));
            builder.AddComponentParameter(21, "OnDeleteAttachment", EventCallback.Factory.Create<FileEntry>(this, onDeleteAttachment));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the measure tab: read-only fields derived from the selected defects, probability
        /// and impact pickers with the derived risk, and the measure text with its default-text
        /// button.
        /// </summary>
        private void renderMeasureStep(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-sm-4");
            builder.OpenElement(4, "label");
            builder.AddContent(5, "Objekt");
            builder.OpenComponent<RadzenTextBox>(6);
            builder.AddComponentParameter(7, "Style", "width: 100%");
            builder.AddComponentParameter(8, "Value", MeasureDTO.TesteeDescription);
            // Shows the value derived in onSelectableDefectListChange, which may be "(mehrere)" or
            // empty.
            builder.AddComponentParameter(9, "ReadOnly", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "col-sm-4");
            builder.OpenElement(12, "label");
            builder.AddContent(13, "Teilbegehung");
            builder.OpenComponent<RadzenTextBox>(14);
            builder.AddComponentParameter(15, "Style", "width: 100%");
            builder.AddComponentParameter(16, "Value", MeasureDTO.SubdivisionDescription);
            builder.AddComponentParameter(17, "ReadOnly", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "col-sm-4");
            builder.OpenElement(20, "label");
            builder.AddContent(21, "Adresse");
            builder.OpenComponent<RadzenTextBox>(22);
            builder.AddComponentParameter(23, "Style", "width: 100%");
            builder.AddComponentParameter(24, "Value", MeasureDTO.TesteeAddress);
            builder.AddComponentParameter(25, "ReadOnly", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "row");
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "col-sm-4");
            builder.OpenElement(30, "label");
            builder.AddContent(31, "Eintrittswahrscheinlichkeit");
            builder.OpenComponent<RadzenDropDown<MeasureProbabilityType?>>(32);
            builder.AddComponentParameter(33, "Style", "width: 100%");
            builder.AddComponentParameter(34, "Data", GetProbabilities());
            // Sets Risk from the newly picked probability, independently of the ValueChanged
            // binding on the next lines.
            builder.AddComponentParameter(35, "Change", EventCallback.Factory.Create<object>(this, args => onProbabilityChange(args)));
            builder.AddComponentParameter(36, "TextProperty", "text");
            builder.AddComponentParameter(37, "ValueProperty", "val");
            builder.AddComponentParameter(38, "Disabled", Disabled);
            builder.AddComponentParameter(39, "Value", MeasureDTO.Probability);
            builder.AddComponentParameter(40, "ValueChanged", EventCallback.Factory.Create<MeasureProbabilityType?>(this, value => MeasureDTO.Probability = value));
            builder.AddComponentParameter(41, "ValueExpression", (Expression<Func<MeasureProbabilityType?>>)(() => MeasureDTO.Probability));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(42, "div");
            builder.AddAttribute(43, "class", "col-sm-4");
            builder.OpenElement(44, "label");
            builder.AddContent(45, "Mögliche Schadensschwere");
            builder.OpenComponent<RadzenDropDown<MeasureImpactType?>>(46);
            builder.AddComponentParameter(47, "Style", "width: 100%");
            builder.AddComponentParameter(48, "Data", GetImpacts());
            // Sets Risk from the newly picked impact, in the same way as the probability picker.
            builder.AddComponentParameter(49, "Change", EventCallback.Factory.Create<object>(this, args => onImpactChange(args)));
            builder.AddComponentParameter(50, "TextProperty", "text");
            builder.AddComponentParameter(51, "ValueProperty", "val");
            builder.AddComponentParameter(52, "Disabled", Disabled);
            builder.AddComponentParameter(53, "Value", MeasureDTO.Impact);
            builder.AddComponentParameter(54, "ValueChanged", EventCallback.Factory.Create<MeasureImpactType?>(this, value => MeasureDTO.Impact = value));
            builder.AddComponentParameter(55, "ValueExpression", (Expression<Func<MeasureImpactType?>>)(() => MeasureDTO.Impact));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "class", "col-sm-4");
            builder.OpenElement(58, "label");
            builder.AddContent(59, "Risiko");
            builder.OpenComponent<RadzenTextBox>(60);
            // The class is built from the enum name, so a High risk gets "this-risk-High". With no
            // risk, the class is just "this-risk-".
            builder.AddComponentParameter(61, "class", $"this-risk-{MeasureDTO.Risk}");
            builder.AddComponentParameter(62, "Style", "width: 100%");
            // Shows the enum's description text, or nothing while Risk is null.
            builder.AddComponentParameter(63, "Value", MeasureDTO.Risk?.GetDescription());
            builder.AddComponentParameter(64, "ReadOnly", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(65, "div");
            builder.AddAttribute(66, "class", "row this-fullsize-textarea this-measurement");
            builder.OpenElement(67, "div");
            builder.AddAttribute(68, "class", "col-sm-12");
            builder.OpenElement(69, "label");
            builder.AddContent(70, "Beschreibung der Maßnahme");
            builder.OpenComponent<RadzenTextArea>(71);
            builder.AddComponentParameter(72, "Style", "width: 100%; height: 80%");
            // The derived default appears as a hint until the user types or copies it in with the
            // button below.
            builder.AddComponentParameter(73, "Placeholder", defaultMeasurement);
            // ReadOnly is used here rather than Disabled, so the text stays selectable in
            // read-only mode.
            builder.AddComponentParameter(74, "ReadOnly", Disabled);
            builder.AddComponentParameter(75, "Value", MeasureDTO.Measurement);
            builder.AddComponentParameter(76, "ValueChanged", EventCallback.Factory.Create<string>(this, value => MeasureDTO.Measurement = value));
            builder.AddComponentParameter(77, "ValueExpression", (Expression<Func<string>>)(() => MeasureDTO.Measurement));
            builder.CloseComponent();
            builder.OpenComponent<ValidationMessage<string>>(78);
            builder.AddComponentParameter(79, "For", (Expression<Func<string>>)(() => MeasureDTO.Measurement));
            builder.CloseComponent();
            builder.OpenComponent<RadzenButton>(80);
            builder.AddComponentParameter(81, "Text", "Vorgabe übernehmen");
            // Enabled only when editing is allowed, the measure text is empty and a default
            // exists. These are the same conditions onDefaultMeasureClick rechecks.
            builder.AddComponentParameter(82, "Disabled", Disabled || !string.IsNullOrEmpty(MeasureDTO.Measurement) || string.IsNullOrEmpty(defaultMeasurement));
            builder.AddComponentParameter(83, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, onDefaultMeasureClick));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the completion tab. Every field on it is read-only and shows recorded completion
        /// data.
        /// </summary>
        private void renderCompletionStep(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-sm-4");
            builder.OpenElement(4, "label");
            builder.AddContent(5, "Ist-Auftraggebend");
            builder.OpenComponent<RadzenTextBox>(6);
            builder.AddComponentParameter(7, "Style", "width: 100%");
            builder.AddComponentParameter(8, "Value", MeasureDTO.FinishedResponsibleDescription);
            builder.AddComponentParameter(9, "ReadOnly", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "col-sm-4");
            builder.OpenElement(12, "label");
            builder.AddContent(13, "Ist-Ausführend");
            builder.OpenComponent<RadzenTextBox>(14);
            builder.AddComponentParameter(15, "Style", "width: 100%");
            builder.AddComponentParameter(16, "Value", MeasureDTO.FinishedExecutorDescription);
            builder.AddComponentParameter(17, "ReadOnly", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "col-sm-4");
            builder.OpenElement(20, "label");
            builder.AddContent(21, "Datum");
            builder.OpenComponent<RadzenTextBox>(22);
            builder.AddComponentParameter(23, "Style", "width: 100%");
            // Formatted with the current culture's short date pattern. Empty when no date is set.
            builder.AddComponentParameter(24, "Value", MeasureDTO.FinishedDate?.ToShortDateString());
            builder.AddComponentParameter(25, "ReadOnly", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Effectiveness results are shown only for Effective (checked) measures that are linked to an
            // effectiveness record. Without it, the details textarea takes the full height.
            bool showEffectiveness = MeasureDTO.State == MeasureState.Effective && MeasureDTO.EffectivenessId.HasValue;

            builder.OpenElement(26, "div");
            // The extra class lets the details textarea take the full height when no effectiveness
            // row follows.
            builder.AddAttribute(27, "class", showEffectiveness ? "row" : "row this-fullsize-textarea");
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "col-sm-12");
            builder.OpenElement(30, "label");
            builder.AddContent(31, "Details zur Umsetzung");
            builder.OpenComponent<RadzenTextArea>(32);
            builder.AddComponentParameter(33, "Style", "width: 100%; height: 80%");
            builder.AddComponentParameter(34, "Rows", 8);
            builder.AddComponentParameter(35, "Value", MeasureDTO.FinishedRemark);
            builder.AddComponentParameter(36, "ReadOnly", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            if (showEffectiveness)
            {
                builder.OpenElement(37, "div");
                builder.AddAttribute(38, "class", "row");
                builder.OpenElement(39, "div");
                builder.AddAttribute(40, "class", "col-sm-4");
                builder.OpenElement(41, "label");
                builder.AddContent(42, "Wirksamkeitskontrolle");
                builder.CloseElement();
                builder.OpenElement(43, "div");
                builder.OpenComponent<AuthorizeView>(44);
                // Roles is a comma-separated list, so a user holding either role counts as
                // authorized.
                builder.AddComponentParameter(45, "Roles", string.Join(',', new string[] { "EffectivenessRead", "EffectivenessWrite" }));
                builder.AddAttribute(46, "Authorized", (RenderFragment<AuthenticationState>)(authContext => linkBuilder =>
                {
                    linkBuilder.OpenElement(0, "a");
                    // Authorized users get a link to the effectiveness edit page for this id.
                    // Everyone else sees only the number as plain text.
                    linkBuilder.AddAttribute(1, "href", "effectiveness/edit/" + MeasureDTO.EffectivenessId.ToString());
                    linkBuilder.AddContent(2, MeasureDTO.EffectivenessNo);
                    linkBuilder.CloseElement();
                }));
                builder.AddAttribute(47, "NotAuthorized", (RenderFragment<AuthenticationState>)(authContext => textBuilder =>
                {
                    textBuilder.AddContent(0, MeasureDTO.EffectivenessNo);
                }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(48, "div");
                builder.AddAttribute(49, "class", "col-sm-4");
                builder.OpenElement(50, "label");
                builder.AddContent(51, "Ergebnis");
                builder.OpenComponent<RadzenTextBox>(52);
                builder.AddComponentParameter(53, "Style", "width: 100%");
                builder.AddComponentParameter(54, "Value", MeasureDTO.EffectivenessStateDescription);
                builder.AddComponentParameter(55, "ReadOnly", true);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(56, "div");
                builder.AddAttribute(57, "class", "col-sm-4");
                builder.OpenElement(58, "label");
                builder.AddContent(59, "Kontrolle am");
                builder.OpenComponent<RadzenTextBox>(60);
                builder.AddComponentParameter(61, "Style", "width: 100%");
                // Formatted in the same way as the completion date, and empty when no control date
                // is set.
                builder.AddComponentParameter(62, "Value", MeasureDTO.EffectivenessFinishedDate?.ToShortDateString());
                builder.AddComponentParameter(63, "ReadOnly", true);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }
    }
}
