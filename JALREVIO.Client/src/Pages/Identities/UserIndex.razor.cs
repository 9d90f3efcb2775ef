/*
 * Code-behind for a user list page, open only to the roles named in its attribute. On init it
 * loads every user from the identity repository into `items`. It then offers row actions:
 * navigating to the create or edit routes, resetting a password or deleting a user after a yes/no
 * confirmation, and exporting an Excel file. Reset and delete toggle the inherited `IsLoading`
 * flag and report failures through the cascaded message box. Init and export delegate loading and
 * error display to the base `ModalTaskWithErrorMessage` helper, passing a fallback message.
 */
using System;
using System.Collections.Generic;
using JALREVIO.Shared.DTOs;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Radzen;
using Radzen.Blazor;
using JALREVIO.Client.Repository;
using JALREVIO.Client.Helpers;
using System.Threading.Tasks;
using JALREVIO.Client.Pages.WO;
using JALREVIO.Client.Shared;

namespace JALREVIO.Client.Pages.Identities
{
    [Authorize]
    [AuthorizeRoles("AdminRead", "AdminWrite")]
    [Route("/users")]
    public partial class UserIndex : BasePageComponent
    {
        public UserIndex()
        {
            
        }

        [Inject]
        JalrevioJs js { get; set; }

        [Inject]
        IExcelExportsRepo exp { get; set; }

        [CascadingParameter(Name = "MessageBox")]
        protected IMessageBox MessageBox
        {
            get => _messageBox;
            set => _messageBox = value;
        }

        [Inject]
        NavigationManager nav { get; set; }

        [Inject]
        IIdentityRepo repo { get; set; }

        /// <summary>
        /// Starts as an empty list, so anything that renders before the load completes sees no rows
        /// rather than null.
        /// </summary>
        private List<ApplicationUserDTO> items = new();

        protected override async Task OnInitializedAsync()
        {
            await base.ModalTaskWithErrorMessage(async () =>
            {
                items = await repo.GetAllUsers();
            }, "Die Benutzer konnten nicht geladen werden.");
        }

        #region Actions

        async Task onInsertRow()
        {
            try
            {
                nav.NavigateTo("users/create");
            }
            catch (Exception)
            {
                await this.MessageBox.Show("Der Benutzer kann nicht angelegt werden.", "Fehler");
            }
        }

        async Task onEditRow(ApplicationUserDTO item)
        {
            try
            {
                // The edit route is built from the user's Id, for example Id "42" gives
                // "users/edit/42".
                nav.NavigateTo("users/edit/" + item.Id);
            }
            catch (Exception)
            {
                await this.MessageBox.Show("Der Benutzer kann nicht bearbeitet werden.", "Fehler");
            }
        }

        async Task onResetPWRow(ApplicationUserDTO item)
        {
            try
            {
                // Comparing with `== true` treats any answer other than an explicit yes, including
                // a null result if the dialog returns one, as a cancel.
                if (await this.MessageBox.Confirm($"Wollen Sie das Kennwort des Benutzers \"{item.Name}\" wirklich zurücksetzen?", "Rücksetzung bestätigen", new ConfirmOptions() { OkButtonText = "Ja", CancelButtonText = "Nein" }) == true)
                {
                    IsLoading = true;
                    // The new password comes back from the repository and is shown once in the
                    // message box; this page does not keep it anywhere.
                    var pw = await repo.ResetPassword(item.Id);
                    await this.MessageBox.Show($"Das neue Kennwort lautet: \"{pw}\". Bitte weisen Sie den Benutzer darauf hin, das Kennwort nach der ersten Anmeldung zu ändern.", "Kennwort zurückgesetzt");
                    IsLoading = false;
                }
            }
            catch (Exception)
            {
                await this.MessageBox.Show("Das Kennwort konnte nicht zurückgesetzt werden.", "Fehler");
                // Clears the flag set before the failing call, so an exception from the repository
                // or the dialog does not leave the page in its loading state.
                IsLoading = false;
            }
        }

        async Task onDeleteRow(ApplicationUserDTO item)
        {
            try
            {
                if (await this.MessageBox.Confirm($"Wollen Sie den Benutzer \"{item.Name}\" wirklich löschen?", "Löschen bestätigen", new ConfirmOptions() { OkButtonText = "Ja", CancelButtonText = "Nein" }) == true)
                {
                    IsLoading = true;
                    await repo.DeleteUser(item.Id);
                    // The row is removed locally only after `DeleteUser` returns without throwing,
                    // and the grid is then reloaded from the changed list.
                    items.Remove(item);
                    await Grid.Reload();
                    IsLoading = false;
                }
            }
            catch (Exception)
            {
                await this.MessageBox.Show("Der Benutzer konnte nicht gelöscht werden.", "Fehler");
                IsLoading = false;
            }
        }

        async Task onExcelExport()
        {
            await base.ModalTaskWithErrorMessage(async () =>
            {
                var file = await exp.GetExcelExport("UsersExport");
                await this.MessageBox.Show("Der Export ist vorbereitet und wird im Downloadordner abgelegt.", "Information");
                // The notice is awaited first, and only then is the file saved through the JS
                // interop object.
                await file.SaveAs(js);
            }, "Der Export konnte nicht erstellt werden.");
        }


        private string RightName(RightsSettings right) {
            // ReadWrite maps to "Vollzugriff", Read maps to "Nur lesen", and any other value falls
            // through to "Keine".
            return right == RightsSettings.ReadWrite ? "Vollzugriff" : right == RightsSettings.Read ? "Nur lesen" : "Keine";
        }
        #endregion


    }
}
