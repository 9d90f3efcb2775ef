/*
 * Blazor dialog that closes a measure. On init it loads all persons and the signed-in user, seeds
 * a close record with the measure's executor, responsible and copy-to people and the current time,
 * and turns all four email flags off. Choosing a person in a role updates that role's id and
 * email, and clears its send flag when there is no address. On valid submit the role descriptions
 * are looked up in the loaded persons, and then the dialog closes. Every lookup relies on
 * OnInitializedAsync having filled allPersons first.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Radzen;

namespace JALREVIO.Client.Pages.DefectsAndMeasures
{
    [Authorize]
    [Route("/measuresCloseDlg")]
    public partial class MeasureCloseDlg
    {
        [Parameter] public MeasureDTO measureDTO { get; set; } = new MeasureDTO();
        /// <summary>
        /// When given (CloseDialog), the dialog fills this instance and closes with true.
        /// </summary>
        [Parameter] public MeasureCloseDTO? Dto { get; set; }
        [Inject] private AuthenticationStateProvider auth { get; set; } = null!;
        [Inject] private DialogService dlg { get; set; } = null!;
        [Inject] private IPersonsRepo persRepo { get; set; } = null!;
        [Inject] private LocalRepo local { get; set; } = null!;

        private MeasureCloseDTO item = new MeasureCloseDTO();
        private string editorEmail = null!;
        private List<Person> allPersons = new List<Person>();
        protected override async Task OnInitializedAsync()
        {
            allPersons = await persRepo.GetAll();
            var authState = await auth.GetAuthenticationStateAsync();
            editorEmail = authState.User.Email();

            // With a caller-supplied Dto, the dialog writes into that same instance, so the caller
            // reads the values after close. Any values the caller already set on these fields are
            // overwritten below.
            item = Dto ?? new MeasureCloseDTO();
            item.FinishedExecutorId = measureDTO.ExecutorId;
            item.FinishedExecutorEmail = measureDTO.ExecutorEmail;
            item.FinishedResponsibleId = measureDTO.ResponsibleId;
            item.FinishedResponsibleEmail = measureDTO.ResponsibleEmail;
            item.FinishedCopyToId = measureDTO.CopyToId;
            item.FinishedCopyToEmail = measureDTO.CopyToEmail;
            item.FinishedDate = DateTime.Now;
            item.FinishedRemark = "";
            // If Identity were null, reading Name would throw here.
            item.EditorDescription = authState.User.Identity!.Name!;
            item.SendEmailEditor = false;
            item.SendEmailExecutor = false;
            item.SendEmailResponsible = false;
            item.SendEmailCopyTo = false;
        }

        private void onValidSubmit()
        {
            // The descriptions are filled only at submit, so they match the final picks rather
            // than the values seeded at init.
            item.FinishedExecutorDescription = getDescription(item.FinishedExecutorId);
            item.FinishedResponsibleDescription = getDescription(item.FinishedResponsibleId);
            item.FinishedCopyToDescription = getDescription(item.FinishedCopyToId);

            // Returns the filled DTO as the dialog result, or true when the caller passed its own
            // Dto; the cancel button closes with false instead.
            dlg.Close(Dto is null ? item : true);
        }
        /// <summary>
        /// A null id, or an id not found in allPersons, gives an empty string instead of failing.
        /// </summary>
        private string getDescription(int? persId)
        {
            Person? p = allPersons.Find(pers => pers.Id == persId);
            if (p is null)
                return "";
            else
                return p.Description!;
        }

        /// <summary>
        /// Gives the matched person's last recorded email error, or null when no person matches.
        /// </summary>
        private string? personEmailError(int? persId)
        {
            Person? p = allPersons.Find(p => p.Id == persId);
            return p?.LastEmailError;
        }
        /// <summary>
        /// persType must equal one of the three property names below; any other string changes
        /// nothing.
        /// </summary>
        private void onPersonChange(int? newPersId, string persType)
        {
            Person? p = allPersons.Find(p => p.Id == newPersId);

            switch (persType)
            {
                case "FinishedExecutorId":
                    item.FinishedExecutorId = newPersId;
                    item.FinishedExecutorEmail = p?.Email;
                    // This is also true when p is null, as when the selection is cleared. For
                    // example, choosing a person with no email as executor sets
                    // FinishedExecutorEmail to that empty value and turns SendEmailExecutor off,
                    // so no send flag stays on without an address.
                    if (string.IsNullOrEmpty(p?.Email))
                        item.SendEmailExecutor = false;
                    break;

                case "FinishedResponsibleId":
                    item.FinishedResponsibleId = newPersId;
                    item.FinishedResponsibleEmail = p?.Email;
                    if (string.IsNullOrEmpty(p?.Email))
                        item.SendEmailResponsible = false;
                    break;

                case "FinishedCopyToId":
                    item.FinishedCopyToId = newPersId;
                    item.FinishedCopyToEmail = p?.Email;
                    if (string.IsNullOrEmpty(p?.Email))
                        item.SendEmailCopyTo = false;
                    break;
            }
        }
    }
}
