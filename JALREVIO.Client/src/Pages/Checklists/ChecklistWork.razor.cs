/*
 * Shows one checklist's checkpoints grouped by area in an accordion, as an editable form or
 * read-only depending on the user's role and whether the checklist is closed. OnInitializedAsync
 * loads the checklist and builds two lists that share their indexes with checklist.Areas:
 * itemLists (area title and its checkpoints) and selectionHelper (whether the area's accordion
 * item is open). The render tree is built by hand, and only open items render their checkpoint
 * list. onSwitchAreaItem can add a sub-area fetched from the repository at its sort position,
 * keeping all three lists aligned. Submitting sends the whole checklist back through the
 * repository and leaves the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;
using JALREVIO.Client.Helpers;
using JALREVIO.Shared.DTOs;
using JALREVIO.Client.Repository;
using JALREVIO.Client.Shared;
using Microsoft.AspNetCore.Authorization;
using System.Security.Claims;
using BlazorPro.Spinkit;

namespace JALREVIO.Client.Pages.Checklists
{
    [Authorize]
    [AuthorizeRoles(new[] { "ChecklistsRead", "ChecklistsWrite" })]
    [Route("/checklists/work/{ChecklistId:int}")]
    public class ChecklistWork : BasePageComponent, IFormComponent
    {
        // Shared empty fragment, used as the content of every closed accordion item.
        private static readonly RenderFragment noContent = _ => { };

        [Inject]
        private DialogService ds { get; set; }

        [Inject]
        private AuthenticationStateProvider auth { get; set; }

        [Inject]
        private NavigationManager nav { get; set; }

        [Inject]
        private IChecklistsRepo repo { get; set; }

        // Set once in OnInitializedAsync to the view or work fragment. Before that, itemLists is
        // empty, so it is never called while null.
        public RenderFragment<ICollection<Checkpoint>> areaList;

        public RenderFragment<ICollection<Checkpoint>> areaWorkList = list => builder =>
        {
            builder.OpenComponent<AreaWorkList>(0);
            builder.AddComponentParameter(1, "ItemList", list);
            builder.CloseComponent();
        };

        public RenderFragment<ICollection<Checkpoint>> areaViewList = list => builder =>
        {
            builder.OpenComponent<AreaViewList>(0);
            builder.AddComponentParameter(1, "ItemList", list);
            builder.CloseComponent();
        };

        // Starts true, so nothing is editable before the user's role and the checklist state are
        // known.
        private bool disabled = true;
        private ChecklistDTO checklist = new ChecklistDTO();
        // Index i belongs to checklist.Areas[i]; onSwitchAreaItem inserts into both lists at the
        // same position to keep this true.
        private List<(string, List<Checkpoint>)> itemLists = new List<(string, List<Checkpoint>)>();
        private List<bool> selectionHelper = new List<bool>();

        [CascadingParameter(Name = "MessageBox")]
        protected IMessageBox MessageBox { get; set; }

        [Parameter]
        public int ChecklistId { get; set; }

        public EditForm Form { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddComponentParameter(1, "Model", checklist);
            builder.AddAttribute(2, "id", "checklist-work");
            builder.AddAttribute(3, "class", "container d-sm-flex flex-column");
            builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, onValidSubmit));
            // The EditContext argument is ignored; every render builds the same content from the
            // page's fields.
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment<EditContext>)(context => buildFormContent));
            builder.AddComponentReferenceCapture(6, value => Form = (EditForm)value);
            builder.CloseComponent();
        }

        private void buildFormContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "row jalrevio-title");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "d-sm-flex");
            builder.OpenComponent<RadzenButton>(5);
            builder.AddComponentParameter(6, "Icon", "arrow_back");
            builder.AddComponentParameter(7, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnBack));
            builder.CloseComponent();
            builder.OpenElement(8, "h3");
            builder.AddAttribute(9, "class", "mb-0 ms-2");
            builder.AddContent(10, "Beurteilung: ");
            builder.AddContent(11, checklist.No);
            builder.AddContent(12, " ");
            builder.AddContent(13, checklist.State == ChecklistState.Closed ? " (abgeschlossen)" : "");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<SubmitCancelButton>(14);
            builder.AddComponentParameter(15, "Style", "margin-left: 10px");
            builder.AddComponentParameter(16, "IsModelValid", (Func<object, bool>)isModelValid);
            builder.AddComponentParameter(17, "OnSubmit", EventCallback.Factory.Create(this, onValidSubmit));
            builder.AddComponentParameter(18, "OnCancel", EventCallback.Factory.Create(this, OnCancel));
            builder.AddComponentParameter(19, "Visible", !disabled);
            builder.CloseComponent();

            builder.CloseElement();

            builder.OpenComponent<SpinLoader>(20);
            builder.AddComponentParameter(21, "Center", true);
            builder.AddComponentParameter(22, "IsLoading", IsLoading);
            // Three nested CascadingValues give the accordion and its descendants the page itself,
            // the Disabled flag and IsCurrentVersion, each found by name.
            builder.AddComponentParameter(23, "ContentTemplate",
                cascade(this, "ChecklistWork",
                    cascade(disabled, "Disabled",
                        cascade(checklist.IsCurrentVersion, "IsCurrentVersion", buildAccordion))));
            builder.CloseComponent();
        }

        private static RenderFragment cascade<T>(T value, string name, RenderFragment content) => builder =>
        {
            builder.OpenComponent<CascadingValue<T>>(0);
            builder.AddComponentParameter(1, "Value", value);
            builder.AddComponentParameter(2, "Name", name);
            builder.AddComponentParameter(3, "ChildContent", content);
            builder.CloseComponent();
        };

        private void buildAccordion(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row jalrevio-content");
            builder.OpenElement(2, "div");
            // Adds this-disabled only when the page is read-only.
            builder.AddAttribute(3, "class", "this-inner " + (disabled ? "this-disabled" : ""));
            builder.OpenComponent<RadzenAccordion>(4);
            builder.AddComponentParameter(5, "Expand", EventCallback.Factory.Create<int>(this, index => onAccordionExpand(index)));
            builder.AddComponentParameter(6, "Items", (RenderFragment)buildAccordionItems);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void buildAccordionItems(RenderTreeBuilder builder)
        {
            for (int i = 0; i < itemLists.Count; i++)
            {
                // Copies the loop variable so each SelectedChanged lambda writes to its own index,
                // not the final value of i.
                int idx = i;
                builder.OpenComponent<RadzenAccordionItem>(0);
                // A closed item gets noContent, so an area's checkpoint components are only built
                // once that item is opened.
                builder.AddComponentParameter(1, "ChildContent", selectionHelper[idx] ? areaList(itemLists[idx].Item2) : noContent);
                builder.AddComponentParameter(2, "Text", itemLists[idx].Item1);
                builder.AddComponentParameter(3, "Selected", selectionHelper[idx]);
                builder.AddComponentParameter(4, "SelectedChanged", EventCallback.Factory.Create<bool>(this, value => { selectionHelper[idx] = value; }));
                builder.CloseComponent();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                FormComponent = this;

                var authState = await auth.GetAuthenticationStateAsync();
                var user = authState?.User;
                // Only ChecklistsWrite can edit; a user with just ChecklistsRead gets the
                // read-only view.
                disabled = !(user.IsInRole("ChecklistsWrite"));

                checklist = await repo.GetCheckpoints(ChecklistId);

                // A closed checklist stays read-only even for users with write rights.
                disabled = disabled || (checklist.State == ChecklistState.Closed);

                areaList = disabled ? areaViewList : areaWorkList;

                // All areas start collapsed, one flag per area.
                selectionHelper = Enumerable.Repeat(false, checklist.Areas.Count).ToList();

                foreach (var area in checklist.Areas)
                {
                    // Groups checkpoints by AreaId in area order; a checkpoint whose AreaId
                    // matches no loaded area appears in no list.
                    itemLists.Add((area.FullDescription, checklist.Checkpoints.Where(x => x.AreaId == area.AreaId).ToList()));
                }

                // Only cleared on success, so after a load error the spinner stays and the message
                // box is shown.
                IsLoading = false;
            }
            catch (Exception)
            {
                await MessageBox.Show("Die Beurteilung konnte nicht geladen werden.", "Fehler");
            }
        }

        private async Task onValidSubmit()
        {
            try
            {
                IsLoading = true;
                await repo.UpdateCheckpoints(checklist);
                // The edit context is marked unmodified before OnBack leaves the page.
                FormComponent.Form.EditContext.MarkAsUnmodified();
                IsLoading = false;
                OnBack();
            }
            catch (Exception)
            {
                await MessageBox.Show("Die Beurteilung konnte nicht gespeichert werden.", "Fehler");
                // Reset after the message box is closed, so the form becomes usable again with the
                // unsaved data still in place.
                IsLoading = false;
            }
        }

        private bool isModelValid(object model)
        {
            return true;
        }

        public async Task onSwitchAreaItem(int? id)
        {
            if (id is null)
            {
                return;
            }

            var areaId = id.GetValueOrDefault();

            //hide/show existing area.
            var index = checklist.Areas.FindIndex(x => x.AreaId == areaId);
            // An area already on the page is only opened or closed, with no repository call.
            if (index >= 0)
            {
                selectionHelper[index] = !selectionHelper[index];
                StateHasChanged();
                await Js.ScrollToAccordionItemAsync(index);
                return;
            }

            //add / show new area
            var subAreaDTO = await repo.GetSubArea(checklist.Id, areaId);
            var subAreaInfo = subAreaDTO.ChecklistAreasDTO;
            var subAreaCheckpoints = subAreaDTO.Checkpoints;
            
            // New sub-area goes before the first area with an equal or higher AreaSort. With sorts
            // 10, 20, 30 and a new 25, index is 2; with a new 40, nothing matches and it is
            // appended at index 3.
            index = checklist.Areas.FindIndex(item => item.AreaSort >= subAreaInfo.AreaSort);
            if (index >= 0)
            {
                //new area with insert
                checklist.Areas.Insert(index, subAreaInfo);
                selectionHelper.Insert(index, false);
                itemLists.Insert(index, (subAreaInfo.FullDescription, subAreaCheckpoints));
            }
            else
            {
                //add new area
                checklist.Areas.Add(subAreaInfo);
                selectionHelper.Add(false);
                itemLists.Add((subAreaInfo.FullDescription, subAreaCheckpoints));
                index = checklist.Areas.Count - 1;
            }

            // Every checkpoint whose SubAreaId names an area now on the page is reset to
            // unanswered (null) and locked, since its rating is given by that sub-area's own checkpoints.
            // Each call passes over all checkpoints again, so ones locked before stay locked.
            foreach (var checkpoint in checklist.Checkpoints)
            {
                // The nullable SubAreaId is compared with each area's AreaId, so only checkpoints
                // pointing at an area now shown are affected.
                if (checkpoint.SubAreaId.HasValue &&
                    checklist.Areas.Any(area => area.AreaId == checkpoint.SubAreaId))
                {
                    checkpoint.Response = null;
                    checkpoint.Locked = true;
                }
            }

            // Reports a change on a field named checkpoints and asks for validation again, so the
            // form sees the locked and cleared responses as an edit.
            var context = Form.EditContext;
            context.NotifyFieldChanged(Form.EditContext.Field("checkpoints"));
            Form.EditContext.NotifyValidationStateChanged();

            // Added after the locking loop, so the new sub-area's own checkpoints are not checked
            // in this call. A later call passes over them too.
            checklist.Checkpoints.AddRange(subAreaCheckpoints);
            
            // The page is rendered once with the new item closed, then the flag is flipped and the
            // page is rendered again, so the new item opens as a second step.
            StateHasChanged();
            selectionHelper[index] = !selectionHelper[index];
            StateHasChanged();
            await Js.ScrollToAccordionItemAsync(index);
        }

        public async Task onViewAreaItem(int? id)
        {
            if (id is null)
            {
                return;
            }

            // Loads the sub-area only to show it. Nothing is added to the checklist or the page
            // lists.
            var subAreaDTO = await repo.GetSubArea(checklist.Id, id.GetValueOrDefault());
            var subAreaInfo = subAreaDTO.ChecklistAreasDTO;
            var subAreaCheckpoints = subAreaDTO.Checkpoints;

            // The dialog title joins AreaSubAreaNo and AreaDescription, and the body is a
            // read-only AreaViewList of the fetched checkpoints.
            await ds.OpenAsync($"{subAreaInfo.AreaSubAreaNo}" +
                $" - {subAreaInfo.AreaDescription}", dialogService => builder =>
                {
                    builder.OpenElement(0, "div");
                    builder.OpenComponent<AreaViewList>(1);
                    builder.AddComponentParameter(2, "ItemList", (ICollection<Checkpoint>)subAreaCheckpoints);
                    builder.CloseComponent();
                    builder.CloseElement();
                }, new DialogOptions() { Width = "90%", Height = "90%", Draggable = false, Resizable = false });
        }

        private async Task onAccordionExpand(object? value)
        {
            // The accordion passes the expanded item's index; any other value is ignored.
            if (value is int) 
            { 
                var index = (int)value;
                var areaId = checklist.Areas.ElementAt(index).AreaId;
                var checkpoints = itemLists[index].Item2;

                // Walks backwards and scrolls once per answered checkpoint, so the last scroll
                // lands on the first answered one. With answers at positions 1 and 4, it scrolls
                // to 4 and then to 1.
                for (int i = checkpoints.Count - 1; i >= 0; --i)
                {
                    if (checkpoints[i].Response != null) 
                    {
                        await Js.ScrollToNamedItemAsync($"CPID-{checkpoints[i].Id}");
                    }
                }
            }
        }
    }
}
