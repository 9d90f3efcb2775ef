/*
 * Lists the effectiveness checks on an authorized page and lets the user insert, edit, delete and
 * export them and view or download their attachments. On start-up all records are fetched into
 * `items`. Deletion updates the server, the local list and the grid in that order. Navigation and
 * download handlers catch their own exceptions and show an error box. The remaining handlers pass
 * their work and an error text to `ModalTaskWithErrorMessage`.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;
using Microsoft.Extensions.Configuration;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.FileEntries;
using Microsoft.JSInterop;

namespace JALREVIO.Client.Pages.Effectiveness
{
    [Authorize]
    [AuthorizeRoles("EffectivenessRead", "EffectivenessWrite")]
    public partial class EffectivenessIndex : BasePageComponent
    {
        [Inject] private DialogService dlg { get; set; }
        [Inject] private JalrevioJs js { get; set; }
        [Inject] private IFileRepo fileRepo { get; set; }
        [Inject] private NavigationManager nav { get; set; }
        [Inject] private IExcelExportsRepo exp { get; set; }
        [Inject] private IEffectivenssRepo repo { get; set; }
        [Inject] private LocalRepo local { get; set; }
        /// <summary>
        /// Filled once at start-up and trimmed on delete, so the displayed list stays in step
        /// without refetching.
        /// </summary>
        private List<EffectivenessDTO> items = new();

        [CascadingParameter(Name = nameof(MessageBox))]
        protected IMessageBox MessageBox { get; set; } = default!;

        protected override async Task OnInitializedAsync()
        {
            await ModalTaskWithErrorMessage(async () =>
            {
                // Replaces the whole list; if the call throws, `items` keeps its initial empty
                // list.
                items = await repo.GetAll();
            }, "Die Wirksamkeitskontrollen konnten nicht geladen werden.");
        }

        async Task onInsertAction()
        {
            try
            {
                // Inserting only navigates to the measures route with the fixed segment "true"; no
                // record is created here.
                nav.NavigateTo("measures/true");
            }
            catch (Exception)
            {
                await MessageBox.Show("Die Funktion konnte nicht aufgerufen werden.", "Fehler");
            }
        }

        async Task onEditRow(EffectivenessDTO item)
        {
            try
            {
                nav.NavigateTo($"effectiveness/edit/{item.Id}");
            }
            catch (Exception)
            {
                await MessageBox.Show("Die Funktion konnte nicht aufgerufen werden.", "Fehler");
            }
        }

        async Task onDeleteRow(EffectivenessDTO item)
        {
            try
            {
                // The `== true` test lets only an explicit yes proceed, so false or null skips the
                // deletion.
                if ((await MessageBox.Confirm($"Wollen Sie die Wirksamkeitskontrolle \"{item.No}\" wirklich löschen?", "Löschen bestätigen",
                    new ConfirmOptions() { OkButtonText = "Ja", CancelButtonText = "Nein" })) == true)
                {
                    IsLoading = true;
                    await repo.Delete(item.Id);
                    // Runs only after the server delete succeeded, so a failed delete leaves the
                    // row in place.
                    items.Remove(item);
                    // Called after the list change so the grid redraws without the removed row.
                    await Grid.Reload();
                    IsLoading = false;
                }
            }
            catch (Exception)
            {
                await MessageBox.Show("Die Wirksamkeitskontrolle konnte nicht gelöscht werden.", "Fehler");
                // Needed because an exception skips the reset above and would leave the page in
                // its loading state.
                IsLoading = false;
            }
        }

        async Task onExcelExport()
        {
            await ModalTaskWithErrorMessage(async () =>
            {
                var file = await exp.GetExcelExport("EffectivenessExport");
                await MessageBox.Show("Der Export ist vorbereitet und wird im Downloadordner abgelegt.", "Information");
                // Runs only after the awaited notice returns, so the file is saved after the user
                // dismisses it.
                await file.SaveAs(js);
            }, "Der Export konnte nicht erstellt werden.");
        }

        async Task onViewAttachment(FileEntry fileEntry)
        {
            await ModalTaskWithErrorMessage(async () =>
            {
                await MessageBox.ShowImage(fileEntry);
            }, "Der Anhang konnte nicht angezeigt werden.");
        }

        async Task onDownloadAttachment(FileEntry fileEntry)
        {
            try
            {
                var url = fileRepo.GetDownloadUrl(fileEntry);
                // Takes the last path segment, e.g. "folder/report.pdf" becomes "report.pdf".
                var fileName = Path.GetFileName(fileEntry.StorageLocation);
                await js.TriggerFileDownloadAsync(fileName, url);
            }
            catch (Exception)
            {
                await MessageBox.Show("Der Anhang konnte nicht heruntergeladen werden.", "Fehler");
            }
        }
    }
}
