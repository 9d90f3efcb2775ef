/*
 * Renders a list of categories as rows of switches inside an enclosing edit form. Categories
 * without an AreaId are headings, shown as text with no switch. A category whose parent is in the
 * list and is not a heading is indented and locked while the parent's switch is off. Parent
 * lookups search the list by ParentCategoryId on every call. Each switch writes Selected on its
 * entry and then notifies the form's EditContext that FieldName changed, so validation for that
 * field runs again.
 */
using JALREVIO.Client.Helpers;
using JALREVIO.Client.Shared;
using JALREVIO.Shared.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Radzen;
using Radzen.Blazor;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace JALREVIO.Client.Pages.Location
{
    [Authorize]
    public partial class LocationWizardSelector : ComponentBase
    {
        private const string CssScope = "b-8rk7px0zkn";

        /// <summary>
        /// Supplied by the enclosing EditForm. onSwitch dereferences it, so using this component
        /// outside a form fails on the first switch change.
        /// </summary>
        [CascadingParameter] private EditContext FormEditContext { get; set; }
        [Parameter] public string Title { get; set; }
        [Parameter] public EventCallback OnStepDataChange { get; set; }
        [Parameter] public List<Selectable<Category>> SelectableCategories { get; set; } = new List<Selectable<Category>>();
        /// <summary>
        /// Name of the property on the edit context's model that validation should recheck.
        /// EditContext.Field pairs it with that model.
        /// </summary>
        [Parameter] public string FieldName { get; set; }
        [Parameter] public bool Disabled { get; set; }

        /// <summary>
        /// Both arguments are ignored. Only the field-changed notification matters, and it happens
        /// after ValueChanged has already stored the new Selected value.
        /// </summary>
        private void onSwitch(bool? value, Selectable<Category> selectableCategory)
        {
            FormEditContext.NotifyFieldChanged(FormEditContext.Field(FieldName));
        }

        private bool IsHeading(Selectable<Category> selectableCategory)
        {
            // A missing AreaId marks the entry as a heading, which gets no switch and heading
            // styling.
            return !selectableCategory.Item.AreaId.HasValue;
        }

        private bool IsParentHeading(Selectable<Category> selectableCategory)
        {
            // Returns false when the parent is not in this list at all, not only when it is a
            // non-heading.
            Selectable<Category> parentCategory = SelectableCategories.Find(x => x.Item.Id == selectableCategory.Item.ParentCategoryId);
            return parentCategory != null && !parentCategory.Item.AreaId.HasValue;
        }

        private bool HasParent(Selectable<Category> selectableCategory)
        {
            return SelectableCategories.Find(x => x.Item.Id == selectableCategory.Item.ParentCategoryId) != null;
        }

        private bool HasSelectableParent(Selectable<Category> selectableCategory)
        {
            // Only a parent in this list that has its own switch (no heading) counts.
            return HasParent(selectableCategory) && !IsParentHeading(selectableCategory);
        }

        private bool IsDisabled(Selectable<Category> selectableCategory)
        {
            // Sub-categories are locked while their parent's switch is off; children of headings
            // stay enabled.
            return HasSelectableParent(selectableCategory)
                && !SelectableCategories.Find(x => x.Item.Id == selectableCategory.Item.ParentCategoryId)!.Selected;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Title
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");
            builder.AddAttribute(2, CssScope);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "col-sm-12 mb-3 this-step-title");
            builder.AddAttribute(5, CssScope);
            builder.AddContent(6, Title);
            builder.CloseElement();
            builder.CloseElement();

            // One row per category
            foreach (Selectable<Category> selectable in SelectableCategories)
            {
                // Every row reuses sequence numbers 7–26 and sets no key, so Blazor matches rows
                // by position when the list changes.
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "row");
                builder.AddAttribute(9, CssScope);
                if (HasSelectableParent(selectable))
                {
                    // Empty spacer column the width of a switch, which shifts a sub-item's switch
                    // under its parent's text. The scope attribute is written literally because
                    // this is raw markup.
                    builder.AddMarkupContent(10, "<div class=\"col-sm-auto ms-2 d-flex\" b-8rk7px0zkn><div class=\"this-empty\" b-8rk7px0zkn></div></div>");
                }
                if (!IsHeading(selectable))
                {
                    builder.OpenElement(11, "div");
                    builder.AddAttribute(12, "class", "col-sm-auto ms-2 d-flex");
                    builder.AddAttribute(13, CssScope);
                    builder.OpenComponent<RadzenSwitch>(14);
                    // Locked either by the whole-step Disabled flag or by an unselected selectable
                    // parent.
                    builder.AddComponentParameter(15, "Disabled", Disabled || IsDisabled(selectable));
                    builder.AddComponentParameter(16, "Change", EventCallback.Factory.Create<bool>(this, (bool args) => onSwitch(args, selectable)));
                    builder.AddComponentParameter(17, "Value", selectable.Selected);
                    builder.AddComponentParameter(18, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { selectable.Selected = value; }));
                    builder.AddComponentParameter(19, "ValueExpression", (Expression<Func<bool>>)(() => selectable.Selected));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                builder.OpenElement(20, "div");
                // Indentation takes precedence over heading style. A heading whose parent is a
                // selectable category is indented, not styled as a heading.
                builder.AddAttribute(21, "class", "col " + (HasSelectableParent(selectable) ? "this-subitem-indent" : IsHeading(selectable) ? "this-heading" : ""));
                builder.AddAttribute(22, CssScope);
                builder.OpenComponent<TextWithGlossary>(23);
                builder.AddComponentParameter(24, "Text", selectable.Description);
                builder.AddComponentParameter(25, "Glossary", selectable.Item.Glossary);
                // The greyed text follows only the parent-lock rule. Whole-step Disabled does not
                // grey the text.
                builder.AddComponentParameter(26, "Class", IsDisabled(selectable) ? "this-text this-disabled" : "this-text");
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }
        }
    }
}
