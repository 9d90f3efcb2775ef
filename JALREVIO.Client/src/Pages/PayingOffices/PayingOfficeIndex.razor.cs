/*
 * Blazor page for users with either paying-office role: it loads the paying-office list once on
 * initialization, sends create and edit actions to their own routes, deletes rows after a yes/no
 * confirmation, and starts report downloads. Loading and report errors go through the inherited
 * ModalTaskWithErrorMessage, while navigation and deletion catch their own exceptions and show
 * German messages through the cascaded MessageBox.
 */
using System.Net;
using Microsoft.AspNetCore.Authorization;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Shared.DTOs;
using Microsoft.AspNetCore.Components;
using Radzen;
using Radzen.Blazor;

namespace JALREVIO.Client.Pages.PayingOffices;

[Authorize]
[AuthorizeRoles("PayingOfficesRead", "PayingOfficesWrite")]
[Route("/payingoffices")]
public partial class PayingOfficeIndex : BasePageComponent
{
    [CascadingParameter(Name = "MessageBox")]
    protected IMessageBox MessageBox { get; set; } = default!;

    [Inject]
    private JalrevioJs js { get; set; } = default!;

    [Inject]
    private IReportsRepo rpt { get; set; } = default!;

    [Inject]
    private NavigationManager nav { get; set; } = default!;

    [Inject]
    private IPayingOfficeRepo repo { get; set; } = default!;

    /// <summary>
    /// Starts empty so the grid can render before OnInitializedAsync replaces it with the fetched
    /// list.
    /// </summary>
    private List<PayingOfficeListDTO> items = new List<PayingOfficeListDTO>();

    protected override async Task OnInitializedAsync()
    {
        await ModalTaskWithErrorMessage(async () =>
        {
            items = await repo.GetList();
        }, "Die Geschäftsstellen konnten nicht geladen werden.");
    }

    private async Task onInsertRow()
    {
        try
        {
            // Passing false keeps client-side routing instead of forcing a full page reload.
            nav.NavigateTo($"payingoffices/create", false);
        }
        catch (Exception)
        {
            await MessageBox.Show("Die Funktion konnte nicht aufgerufen werden.", "Fehler");
        }
    }

    private async Task onEditRow(PayingOfficeListDTO po)
    {
        try
        {
            nav.NavigateTo($"payingoffices/edit/{po.Id}", false);
        }
        catch (Exception)
        {
            await MessageBox.Show("Die Funktion konnte nicht aufgerufen werden.", "Fehler");
        }
    }

    private async Task onDeleteRow(PayingOfficeListDTO item)
    {
        try
        {
            var conf = await MessageBox.Confirm($"Wollen Sie die Geschäftsstelle \"{item.Description}\" wirklich löschen?", "Löschen bestätigen", new ConfirmOptions()
            {
                OkButtonText = "Ja",
                CancelButtonText = "Nein"
            });

            // Confirm returns a nullable bool, so comparing with true treats a dismissed dialog
            // (null) the same as "Nein".
            if (conf == true)
            {
                IsLoading = true;
                // Deletion is keyed by LocationId, not by Id as editing is; a null LocationId
                // makes Value throw, which the general catch below reports.
                await repo.Delete(item.LocationId!.Value);
                // The row is dropped from the local list and the grid reloaded, rather than
                // fetching the whole list again.
                items.Remove(item);
                await Grid.Reload();
                IsLoading = false;
            }
        }
        catch (HttpRequestException ex) when (ex.StatusCode == HttpStatusCode.Conflict)
        {
            // A 409 Conflict from the delete call is read as existing risk assessments for this
            // office and gets a specific explanation.
            await MessageBox.Show("Die Geschäftsstelle konnte nicht gelöscht werden, da Gefährdungsbeurteilungen zu dieser Geschäftsstelle existieren. Löschen Sie bitte zunächst die Beurteilungen und danach erneut die Geschäftsstelle. Ist bereits eine Beurteilung abgeschlossen, so können weder die Beurteilungen noch die Geschäftsstelle gelöscht werden.", "Fehler");
        }
        catch (Exception)
        {
            await MessageBox.Show("Die Geschäftsstelle konnte nicht gelöscht werden.", "Fehler");
        }
        finally
        {
            // Clears the loading flag on every path, including errors and a declined confirmation.
            IsLoading = false;
        }
    }

    private async Task onReportRow(PayingOfficeListDTO item, string reportName)
    {
        await ModalTaskWithErrorMessage(async () =>
        {
            // The report is addressed by the paying office's location, not by its own id.
            var reportUrl = rpt.GetReportUrl(reportName, item.LocationId ?? -1, "payingoffice");
            // The browser starts the download from the URL built above; a null LocationId is sent
            // as -1.
            await js.TriggerFileDownloadAsync("", reportUrl);
        }, "Der Bericht konnte nicht erstellt werden.");
    }
}
