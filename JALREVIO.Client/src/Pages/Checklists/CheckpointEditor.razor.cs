/*
 * Edits a single checklist checkpoint: it sets its response, manages its file attachments and
 * passes sub-area navigation on to the cascaded ChecklistWork. OnParametersSet rebuilds the local
 * toggle flags, the disabled state and the attachment list from the Checkpoint parameter whenever
 * parameters arrive. Handlers then change both the Checkpoint and these local copies, and notify
 * the cascaded EditContext so that validation reruns. Uploads go through the file repository,
 * downloads through a JS helper, and previews through the cascaded message box.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Repository;
using JALREVIO.Client.Shared;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.FileEntries;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Radzen;
using Radzen.Blazor;

namespace JALREVIO.Client.Pages.Checklists;

[Authorize]
public partial class CheckpointEditor: ComponentBase
{
    #region Injects
    [Inject]
    JalrevioJs js { get; set; }
    [Inject]
    IFileRepo fileRepo { get; set; }
    [Inject]
    DialogService dlg { get; set; }
    [Inject]
    IFileRepo repo { get; set; }
    #endregion

    #region Parameters
    [CascadingParameter(Name = "ChecklistWork")]
    private ChecklistWork ChecklistWork { get; set; }
    [CascadingParameter(Name = "Disabled")]
    protected bool Disabled { get; set; } = true;
    [CascadingParameter(Name = "MessageBox")]
    protected IMessageBox MessageBox { get; set; }
    [CascadingParameter(Name = "IsCurrentVersion")]
    protected bool IsCurrentVersion { get; set; } = true;

    [CascadingParameter]
    protected EditContext CurrentEditContext { get; set; }
    [Parameter]
    public EventCallback OnSwitchAreaItem { get; set; }
    [Parameter]
    public Checkpoint Checkpoint { get; set; } = new Checkpoint();
    #endregion Parameters

    private bool okVal;
    private bool failVal;
    private bool omitVal;
    private bool disabled;
    private bool busy;
    private bool showRemark;
    private bool showAttachments;
    private List<Disableable<FileEntry>> attachments = new List<Disableable<FileEntry>>();
    
    /// <summary>
    ///     Изменения вида компонента в связи с изменением состояния Контрольной точки.
    /// </summary>
    protected override void OnParametersSet()
    {
        // At most one of the three flags is true, matching Response; all three are false when
        // Response is null or holds any other value.
        this.okVal = Checkpoint.Response == ResponseType.Ok;
        this.failVal = Checkpoint.Response == ResponseType.Fail;
        this.omitVal = Checkpoint.Response == ResponseType.Omit;
        // Editing is disabled when either the cascaded Disabled flag or the checkpoint's own
        // Locked flag is set.
        this.disabled = this.Disabled || Checkpoint.Locked;
        // The list is rebuilt from the checkpoint's join entries on every parameter set, replacing
        // any local list. Each entry starts enabled and carries the file's description.
        this.attachments = this.Checkpoint.CheckpointsFileEntries.Select(x => new Disableable<FileEntry>
            { Disabled = false, Description = x.FileEntry.Description, Item = x.FileEntry }).ToList();
        
        base.OnParametersSet();
    }

    #region Handlers
    /// <summary>
    ///     Переключение ПгИ.
    /// </summary>
    /// <param name="val">Состояние.</param>
    /// <param name="response">Respond.</param>
    private void onSwitch(bool? val, ResponseType response)
    {
        // Choosing one response clears the other two, which keeps the toggles mutually exclusive,
        // and a null val counts as off. Example: val true with Fail gives okVal false, failVal
        // true and omitVal false.
        switch (response)
        {
            case ResponseType.Ok:
                this.okVal = val ?? false;
                this.failVal = false;
                this.omitVal = false;
                break;
            case ResponseType.Fail:
                this.okVal = false;
                this.failVal = val ?? false;
                this.omitVal = false;
                break;
            case ResponseType.Omit:
                this.okVal = false;
                this.failVal = false;
                this.omitVal = val ?? false;
                break;
        }
        this.CurrentEditContext.NotifyValidationStateChanged();
        // Switching a toggle off clears the response to null rather than keeping the earlier
        // value. Example: val false with Ok sets Response to null, and val true with Omit sets it
        // to Omit.
        Checkpoint.Response = (val ?? false) ? response : null;
        Checkpoint.LastEdit = DateTime.Now;
    }
    /// <summary>
    ///     Запрос на переход к ASR зоне.
    /// </summary>
    private async Task onSubAreaClick()
    {
        // A null Checkpoint passes a null sub-area id to ChecklistWork.
        await this.ChecklistWork.onSwitchAreaItem(this.Checkpoint?.SubAreaId);
    }
    
    /// <summary>
    ///     Запрос на отображение ASR зоны.
    /// </summary>
    private async Task onSubAreaViewClick()
    {
        await this.ChecklistWork.onViewAreaItem(this.Checkpoint?.SubAreaId);
    }
    
    /// <summary>
    ///     Обработчик для добавления нового файла-вложения в КТ.
    /// </summary>
    /// <param name="e">Параметры события (выбранный файл).</param>
    private async Task onInsertAttachment(InputFileChangeEventArgs e)
    {
        try
        {
            // busy stays true for the whole upload. It is reset in finally even when SendFile
            // throws, and that exception still reaches the caller.
            busy = true;
            UploadResult? result = await repo.SendFile(e.File);
            // When Uploaded is false, nothing is added and the edit context is not notified.
            if (result.Uploaded)
            {
                FileEntry? fileEntry = new FileEntry
                {
                    DisplayFilename = result.DisplayFilename,
                    StorageLocation = result.StorageLocation,
                    FileType = result.FileType,
                    LastEdit = DateTime.Now
                };
                if (this.Checkpoint != null)
                {
                    // The join object links both sides, tying the new file entry to this
                    // checkpoint.
                    this.Checkpoint.CheckpointsFileEntries.Add(new CheckpointsFileEntries
                        { Checkpoint = this.Checkpoint, FileEntry = fileEntry });
                }
                // Adding the entry to the local list as well makes it show right away, without
                // waiting for new parameters.
                this.attachments.Add(new Disableable<FileEntry> {Disabled = false, Item = fileEntry});
                // Reporting a change on the CheckpointsFileEntries field marks the form as
                // modified. It also lets validators that look at attachments run again.
                this.CurrentEditContext.NotifyFieldChanged(CurrentEditContext.Field("CheckpointsFileEntries"));
                this.CurrentEditContext.NotifyValidationStateChanged();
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
    ///     Просмотр вложения.
    /// </summary>
    /// <param name="fileEntry">FileEntry.</param>
    private async Task onViewAttachment(FileEntry fileEntry)
    {
        await MessageBox.ShowImage(fileEntry);
    }
    
    /// <summary>
    ///     Скачивание вложения.
    /// </summary>
    /// <param name="fileEntry">FileEntry.</param>
    private async Task onDownloadAttachment(FileEntry fileEntry)
    {
        try
        {
            var url = this.fileRepo.GetDownloadUrl(fileEntry);
            // The file is saved under the last segment of its storage location, not under its
            // display filename.
            var fileName = Path.GetFileName(fileEntry.StorageLocation);
            await this.js.TriggerFileDownloadAsync(fileName, url);
        }
        catch (Exception)
        {
            // Any failure while building the URL or starting the download is shown to the user as
            // an error message and is not rethrown.
            await this.MessageBox.Show("Der Anhang konnte nicht heruntergeladen werden.", "Fehler");
        }
    }
    
    /// <summary>
    ///     Удаление вложения.
    /// </summary>
    /// <param name="fileEntry">FileEntry.</param>
    private void onDeleteAttachment(FileEntry fileEntry)
    {
        // Entries are matched by reference, so the FileEntry passed in must be the same object
        // held by the checkpoint's join list and by the local list. If the checkpoint holds no
        // matching link, that removal is skipped.
        var chkpntIdx = this.Checkpoint.CheckpointsFileEntries
            .FindIndex(x => x.FileEntry == fileEntry);
        if (chkpntIdx >= 0)
            this.Checkpoint.CheckpointsFileEntries.RemoveAt(chkpntIdx);
        
        var attchIdx = this.attachments
            .FindIndex(x => x.Item == fileEntry);
        this.attachments.RemoveAt(attchIdx);
        this.CurrentEditContext.NotifyFieldChanged(this.CurrentEditContext.Field("CheckpointsFileEntries"));
        this.CurrentEditContext.NotifyValidationStateChanged();
    }

    /// <summary>
    ///     Показать/скрыть вложения.
    /// </summary>
    private void onAttachmentToggleClick()
    {
        // Only the view state changes; the checkpoint itself is untouched.
        showAttachments = !showAttachments;
    }

    /// <summary>
    ///     Показать/скрыть примечание.
    /// </summary>
    private void onRemarkToggleClick()
    {
        showRemark = !showRemark;
    }
    #endregion Handlers
}
