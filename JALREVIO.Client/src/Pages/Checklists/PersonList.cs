/*
 * Renders an editable list of checklist members, each row pairing a person drop-down with a role
 * drop-down and a delete button, under a header row holding an add button. Edits go straight into
 * the Members list passed in by the parent: onClick appends an empty entry, DeleteRow removes one,
 * and the row callbacks write PersonId and MemberRoleId on that row's own object. After a person,
 * role or removal change, the cascaded EditContext is told that FieldName changed, so FieldName is
 * meant to be used inside a form; adding a row sends no such notice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Shared;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;

namespace JALREVIO.Client.Pages.Checklists
{
    [Authorize]
    public class PersonList : ComponentBase
    {
        /// <summary>
        /// Supplied by an enclosing form; it is only dereferenced when FieldName is non-empty.
        /// </summary>
        [CascadingParameter] EditContext FormEditContext { get; set; }
        [CascadingParameter(Name = "MessageBox")] protected IMessageBox MessageBox { get; set; }
        [Parameter] public List<ChecklistsMembers> Members { get; set; } = new List<ChecklistsMembers>();
        [Parameter] public List<Person> AllPersons { get; set; } = new List<Person>();
        [Parameter] public List<MemberRole> AllMemberRoles { get; set; } = new List<MemberRole>();
        [Parameter] public string FieldName { get; set; }
        [Parameter] public bool Disabled { get; set; }
        [Parameter] public string EmptyText { get; set; } = "";
        [Parameter(CaptureUnmatchedValues = true)] public IDictionary<string,object> AdditionalAttributes { get; set; }

        private RadzenDataGrid<ChecklistsMembers> grid = new RadzenDataGrid<ChecklistsMembers>();

        /// <summary>
        /// Rejects a person already present in any row, including the row being edited, so picking
        /// the same person again also shows the error and leaves the row unchanged. Otherwise it
        /// stores the id and, only if the row has no role yet, copies the person's primary role:
        /// choosing person 7 whose PrimaryRoleId is 3 on a role-less row sets role 3, while a row
        /// already holding role 5 keeps 5.
        /// </summary>
        private void onPersonChange(int newId, ChecklistsMembers item)
        {
            if(Members.Select(x=>x.PersonId).Contains(newId))
            {
                MessageBox.Show("Die Person ist bereits als Teilnehmer zugeordnet!", "Fehler");
                return;
            }

            item.PersonId = newId;
            if (!item.MemberRoleId.HasValue)
            {
                // A person not found in AllPersons, or one without a primary role, leaves
                // MemberRoleId without a value.
                Person tmp = AllPersons.Find(x => x.Id == newId);
                if (tmp != null)
                {
                    if(tmp.PrimaryRoleId.HasValue)
                    {
                        item.MemberRoleId = tmp.PrimaryRoleId;
                    }
                }
            }

            // Raising the field change lets validation and the form's modified state see the edit
            // to the list field.
            if(!String.IsNullOrEmpty(FieldName))
                FormEditContext.NotifyFieldChanged(FormEditContext.Field(FieldName));
        }

        /// <summary>
        /// Accepts any value, including null to clear the role; roles have no duplicate check.
        /// </summary>
        private void onRoleChange(int? newId, ChecklistsMembers item)
        {
            item.MemberRoleId = newId;

            if(!String.IsNullOrEmpty(FieldName))
                FormEditContext.NotifyFieldChanged(FormEditContext.Field(FieldName));
        }

        /// <summary>
        /// Appends a blank member without notifying the form; because the click callback targets
        /// this component, it re-renders and the new row appears.
        /// </summary>
        private void onClick()
        {
            Members.Add(new ChecklistsMembers());
        }

        /// <summary>
        /// Removes the first entry equal to the given one and notifies only when something was
        /// actually removed.
        /// </summary>
        private void DeleteRow(ChecklistsMembers item)
        {
            if (Members.Contains(item))
            {
                Members.Remove(item);
                if(!String.IsNullOrEmpty(FieldName))
                    FormEditContext.NotifyFieldChanged(FormEditContext.Field(FieldName));
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The header row uses the same 5/5/1 column widths as each member row, with the add
            // button above the person column and empty cells as spacers.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-sm-5");
            builder.OpenComponent<RadzenButton>(4);
            builder.AddComponentParameter(5, "Icon", "add_circle_outline");
            builder.AddComponentParameter(6, "Text", "Hinzufügen");
            builder.AddComponentParameter(7, "ButtonType", ButtonType.Button);
            builder.AddComponentParameter(8, "ButtonStyle", ButtonStyle.Secondary);
            builder.AddComponentParameter(9, "Disabled", Disabled);
            builder.AddComponentParameter(10, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(11, "<div class=\"col-sm-5\">\r\n        &nbsp;\r\n    </div>\r\n    ");
            builder.AddMarkupContent(12, "<div class=\"col-sm-1\">\r\n        &nbsp;\r\n    </div>");
            builder.CloseElement();

            // Members is handed over as the same list instance, so rows added or removed here show
            // in GenericList on the next render.
            builder.OpenComponent<GenericList<ChecklistsMembers>>(13);
            builder.AddComponentParameter(14, "List", Members);
            // Each row's template closes over its own member object, which that row's callbacks
            // then edit.
            builder.AddComponentParameter(15, "ElementTemplate", (RenderFragment<ChecklistsMembers>)(data => rowBuilder => BuildMemberRow(rowBuilder, data)));
            builder.AddComponentParameter(16, "EmptyTemplate", (RenderFragment)(emptyBuilder => emptyBuilder.AddMarkupContent(0, "\r\n        &nbsp;\r\n    ")));
            builder.CloseComponent();
        }

        private void BuildMemberRow(RenderTreeBuilder builder, ChecklistsMembers data)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row mt-1");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-sm-5");
            builder.OpenComponent<ExtendablePersonDropDown2>(4);
            builder.AddComponentParameter(5, "Value", data.PersonId);
            // The lambda binds this row's object, so a change writes to that member only.
            builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<int>(this, (int newId) => onPersonChange(newId, data)));
            builder.AddComponentParameter(7, "Data", AllPersons);
            builder.AddComponentParameter(8, "ValueFieldName", FieldName);
            builder.AddComponentParameter(9, "Disabled", Disabled);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "col-sm-5");
            builder.OpenComponent<ExtendableRoleDropDown>(12);
            builder.AddComponentParameter(13, "Value", data.MemberRoleId);
            builder.AddComponentParameter(14, "ValueChanged", EventCallback.Factory.Create<int?>(this, (int? newId) => onRoleChange(newId, data)));
            builder.AddComponentParameter(15, "Data", AllMemberRoles);
            builder.AddComponentParameter(16, "ValueFieldName", FieldName);
            builder.AddComponentParameter(17, "Disabled", Disabled);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "col-sm-1");
            builder.OpenComponent<RadzenButton>(20);
            builder.AddComponentParameter(21, "ButtonStyle", ButtonStyle.Danger);
            builder.AddComponentParameter(22, "Icon", "close");
            builder.AddComponentParameter(23, "Size", ButtonSize.Small);
            builder.AddComponentParameter(24, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs args) => DeleteRow(data)));
            // Asks that the delete click not bubble up to enclosing elements.
            builder.AddEventStopPropagationAttribute(25, "onclick", true);
            builder.AddComponentParameter(26, "Disabled", Disabled);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }
    }
}
